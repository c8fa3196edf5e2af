using Android.Content;
using Android.Graphics;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GradientView), typeof(TalraVio.Droid.GradientViewRenderer))]

namespace TalraVio.Droid
{
    /// <summary>
    /// Paints a vertical gradient behind the content: StartColor down to StartPoint of the height,
    /// EndColor from EndPoint on, blended between.
    /// </summary>
    public class GradientViewRenderer : VisualElementRenderer<GradientView>
    {
        public GradientViewRenderer(Context context) : base(context)
        {
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            var view = this.Element;
            var gradient = new LinearGradient(0, Height * view.StartPoint, 0, Height * view.EndPoint,
                Util.ToAndroidColor(view.StartColor), Util.ToAndroidColor(view.EndColor), Shader.TileMode.Clamp);

            var paint = new Paint
            {
                Dither = true
            };
            paint.SetShader(gradient);
            canvas.DrawPaint(paint);

            base.DispatchDraw(canvas);
        }
    }
}
