/*
 * Renders QuizImage with a white background and a height request of 120. Draw does not call the
 * base, so nothing of the normal image or view drawing appears. When the native image holds a
 * BitmapDrawable, it paints a white rounded rectangle, then the bitmap through a shader into the
 * same shape with 5 dp corners. Any other drawable leaves the view blank.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Net;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(QuizImage), typeof(TalraVio.Droid.QuizImageRenderer))]

namespace TalraVio.Droid
{
	public class QuizImageRenderer : ImageRenderer
    {

        public QuizImageRenderer() : base()
        {
            this.SetBackgroundColor(Android.Graphics.Color.White);
        }


		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
                // Overwrites whatever height the page set, so every quiz image requests 120 units.
                e.NewElement.HeightRequest = 120;
            }
		}


        public override void Draw(Canvas canvas)
        {
            BitmapDrawable drawable = Control.Drawable as BitmapDrawable;
            if (drawable != null)
            {
                Bitmap bitmap = drawable.Bitmap;

                BitmapShader shader = new BitmapShader(bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);

                Paint paint = new Paint();
                paint.Color = Android.Graphics.Color.White;

                Paint imagePaint = new Paint();
                imagePaint.AntiAlias = true;
                imagePaint.SetShader(shader);

                var margins = Util.DpToPixels(this.Context, 5);

                // The drawn box is as tall as the view and as wide as the bitmap's aspect allows.
                // For a 200x100 bitmap in a 300x120 view: aspect 2, newWidth 240, left 30, top 0.
                float aspect = (float)bitmap.Width / bitmap.Height;
                float newWidth = Height * aspect;
                float newHeight = Height;
                float left = (Width - newWidth) / 2;
                float top = (Height - newHeight) / 2;

                Matrix matrix = new Matrix();
                // With ScaleToFit.Center the same case scales by min(300/200, 120/100)=1.2, giving
                // 240x120 centred at left 30. This matches the rounded rectangle, so the image
                // fills it exactly.
                matrix.SetRectToRect(new RectF(0, 0, bitmap.Width, bitmap.Height),
                    new RectF(0, 0, Width, Height), Matrix.ScaleToFit.Center);
                shader.SetLocalMatrix(matrix);              

                RectF rect = new RectF(left, top, left + newWidth, top+newHeight);
                // The white fill goes first so transparent parts of the bitmap show white inside
                // the rounded corners.
                canvas.DrawRoundRect(rect, margins, margins, paint);
                canvas.DrawRoundRect(rect, margins, margins, imagePaint);
            }
        }
    }
}
