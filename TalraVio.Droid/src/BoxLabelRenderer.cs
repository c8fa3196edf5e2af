/*
 * Draws BoxLabel text over a rounded rectangle filled with the element's background colour. It
 * also clears the native view's own background so only that shape shows behind the text.
 */
using System;
using Android.Graphics;
using Android.Views;
using TalraVio;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BoxLabel), typeof(TalraVio.Droid.BoxLabelRenderer))]

namespace TalraVio.Droid
{
	public class BoxLabelRenderer : LabelRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Control != null)
                {
                    // Clears the view's background so the rounded rectangle drawn in OnDraw is the
                    // only fill behind the text.
                    SetBackgroundColor(Android.Graphics.Color.Transparent);
                    return;
                }
            }
        }

        protected override void OnDraw (Android.Graphics.Canvas canvas)
		{
			Paint paint = new Paint(Android.Graphics.PaintFlags.AntiAlias);
            var background = Util.ToAndroidColor(this.Element.BackgroundColor);
            paint.Color = background;

			float size = Math.Min(this.Width, this.Height);

			// The rectangle is 20 px wider than the view's shorter side and centred in the view.
			// For Width 100 and Height 40: size 40, left (100-40-20)/2=20, right (100+40+20)/2=80,
			// top 0, bottom 40, so the box is 60 by 40.
			RectF rectF = new RectF((this.Width - size - 20) / 2, (this.Height - size) / 2, (this.Width + size + 20) / 2, (this.Height + size) / 2);
            var cornerRadius = Util.DpToPixels(this.Context, 5);
			canvas.DrawRoundRect(rectF, cornerRadius, cornerRadius, paint);

			// Runs after the fill so the label text is painted on top of it.
			base.OnDraw (canvas);
		}
	}
}
