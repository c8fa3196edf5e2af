/*
 * Renders the app's Button and turns off the native text transformation. When an icon name is set,
 * OnElementChanged adds a tile coloured with IconBackgroundColor and rounded on the left, plus a
 * bitmap-shaded drawable, to the view overlay. It keeps the shader and the bitmap size in fields.
 * OnLayout then sizes both drawables to a square as tall as the button and fits the bitmap into
 * the inset square through the shader's matrix.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: global::Xamarin.Forms.ExportRenderer(typeof(TalraVio.ui.Button), typeof(TalraVio.Droid.ButtonRenderer))]

namespace TalraVio.Droid
{
    /// <summary>
    /// Renders TalraVio.ui.Button; when IconResource is set, draws a square icon tile over the left
    /// edge of the native button using the view overlay.
    /// </summary>
    public class ButtonRenderer : global::Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        /// <summary>
        /// Set only once a bitmap was decoded; OnLayout treats a non-null value as the sign that
        /// the icon, shader and bitmap size are ready.
        /// </summary>
        private Android.Graphics.Drawables.PaintDrawable dButtonIcon;
        private ShapeDrawable dButtonIconBackground;
        private Shader       bitmapShader;

        private int          bmpWidth;
        private int          bmpHeight;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null && Control != null)
			{
				// Removes the native transformation so the text shows as given rather than
				// rewritten, for example into capitals.
				Control.TransformationMethod = null;

				var ourButton = e.NewElement as TalraVio.ui.Button;
                if (ourButton.IconResource != null)
                {
                    var cornerRadius = Util.DpToPixels(this.Context, 5);
                    // The eight radii are x/y pairs for the top-left, top-right, bottom-right and
                    // bottom-left corners, so only the two left corners are rounded.
                    var shape = new Android.Graphics.Drawables.Shapes.RoundRectShape(new float[] { cornerRadius, cornerRadius, 0, 0, 0, 0, cornerRadius, cornerRadius }, null, null);
                    dButtonIconBackground = new ShapeDrawable(shape);
                    dButtonIconBackground.Paint.Color = Util.ToAndroidColor(ourButton.IconBackgroundColor); 
                    Control.Overlay.Add(dButtonIconBackground);

                    // Resolves the drawable by name at run time; an unknown name gives 0, no
                    // bitmap and so no icon.
                    var rId = this.Context.Resources.GetIdentifier(ourButton.IconResource, "drawable", this.Context.PackageName);
                    Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeResource(this.Context.Resources, rId);
                    // At this point the background tile is already in the overlay, but dButtonIcon
                    // stays null, so OnLayout never gives the tile bounds.
                    if (bitmap == null)
                    {
                        return;
                    }
                    bitmapShader = new BitmapShader(bitmap,Shader.TileMode.Clamp, Shader.TileMode.Clamp);
                    bmpWidth = bitmap.Width;
                    bmpHeight = bitmap.Height;

                    dButtonIcon = new PaintDrawable();
                    dButtonIcon.Paint.SetShader(bitmapShader);
                    dButtonIcon.Paint.AntiAlias = true;
                    Control.Overlay.Add(dButtonIcon);

                }
            }	
		}

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            if (dButtonIcon != null)
            {
                // The tile is a square whose side equals the button's height, anchored at the left
                // edge.
                var imgLength = bottom - top;
                var rect = new Rect(0, 0, imgLength, imgLength);
                dButtonIconBackground.Bounds = rect;

                var margins = Util.DpToPixels(this.Context, 8);
                // Insets the icon 8 dp on every side; for a 48 px button and 16 px margins the
                // icon square spans 16..32, so it is 16 px on a side.
                rect.Inset(margins, margins);
                dButtonIcon.Bounds = rect;

                var matrix = new Matrix();
                // ScaleToFit.Center keeps the bitmap's aspect ratio and centres it inside the
                // inset square. The shader then paints it only within the drawable's bounds.
                matrix.SetRectToRect(new RectF(0, 0, bmpWidth, bmpHeight),
                    new RectF(rect.Left, rect.Top, rect.Right, rect.Bottom), Matrix.ScaleToFit.Center);
                bitmapShader.SetLocalMatrix(matrix);
            }
        }


    }
}
