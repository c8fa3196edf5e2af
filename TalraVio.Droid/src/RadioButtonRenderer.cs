/*
 * Draws a custom radio button on a plain Android view: a white circle sized from the font metrics,
 * the text to its right, and a coloured dot inside when the button is checked or pressed. GetPaint
 * builds a fresh paint from the element's font on each access. GetDesiredSize and Draw derive the
 * circle size and spacing the same way, so the measured size fits what is drawn. Touch events set
 * isHighlighted and mark the element checked on release, and a Checked change redraws the view.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using TalraVio.Droid;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RadioButton = TalraVio.ui.RadioButton;


[assembly: ExportRenderer(typeof(RadioButton), typeof(RadioButtonRenderer))]
namespace TalraVio.Droid
{
    public class RadioButtonRenderer : ViewRenderer<RadioButton, Android.Views.View>
    {
        /// <summary>
        /// Fractions of the font's line height: OUTER_MARKER is the margin above and below the
        /// circle. The inner values are the dot's margins, larger when pressed. For a line height
        /// of 40: circle 40-12=28, dot 40-25.6=14.4, pressed dot 40-32=8.
        /// </summary>
        private const float OUTER_MARKER = 0.15f;
        private const float INNER_MARKER = 0.32f;
        private const float INNER_MARKER_HIGHLIGHTED = 0.4f;
        /// <summary>
        /// Gap in dp used left of the circle, between circle and text, and after the text.
        /// </summary>
        private static readonly float markerSpacing = 5f;
        private bool isHighlighted;

        public RadioButtonRenderer()
        {
            // A clickable view's base OnTouchEvent consumes Down, which is what makes Android
            // deliver the later Up that checks the button.
            this.Clickable = true;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<RadioButton> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                this.Clickable = true;
            }
        }

        /// <summary>
        /// Width covers three gaps, the circle and the text; height covers the text plus a gap
        /// above and below. Each is at least the base request, and the minimum is reported as zero.
        /// </summary>
        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            SizeRequest baseSize = base.GetDesiredSize(widthConstraint, heightConstraint);
            Size baseRequest = baseSize.Request;

            var textPaint = this.GetPaint;
            var bounds = new Rect();
            textPaint.GetTextBounds(this.Element.Text, 0, this.Element.Text.Length, bounds);
            int textWidth = bounds.Width();
            int textHeight = bounds.Height();

            int pixels = Util.DpToPixels(this.Context, (int)RadioButtonRenderer.markerSpacing);

            Paint.FontMetrics metrics = textPaint.GetFontMetrics();
            // Ascent is negative and descent positive, so this is the full line height used to
            // size the circle and dot.
            float baseSpacing = Math.Abs(metrics.Ascent - metrics.Descent);
            float outerMarginHeight = baseSpacing * RadioButtonRenderer.OUTER_MARKER;
            float markerSize = baseSpacing - (2 * outerMarginHeight);

            Size result = new Size(
                Math.Max((float)baseRequest.Width, textWidth + (3 * pixels) + markerSize),
                Math.Max((float)baseRequest.Height, textHeight + (2 * pixels))
            );

            return new SizeRequest(result, Size.Zero);
        }

        /// <summary>
        /// Builds a new Paint on every access, in the typeface style of the font attributes.
        /// </summary>
        private Paint GetPaint
        {
            get
            {
                TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
                // The combined flag needs its own case because the switch matches exact values;
                // any other value stays Normal.
                switch (this.Element.FontAttributes)
                {
                    case FontAttributes.Bold:
                        typefaceStyle = TypefaceStyle.Bold;
                        break;
                    case FontAttributes.Italic:
                        typefaceStyle = TypefaceStyle.Italic;
                        break;
                    case FontAttributes.Bold | FontAttributes.Italic:
                        typefaceStyle = TypefaceStyle.BoldItalic;
                        break;
                }
                var face = Typeface.Create(this.Element.FontFamily, typefaceStyle);
                Paint textPaint = new Paint(PaintFlags.AntiAlias);
                textPaint.SetTypeface(face);
                textPaint.Color = Android.Graphics.Color.White;
                // FontSize is truncated to an int before Util.DpToPixels converts it.
                textPaint.TextSize = Util.DpToPixels(this.Context, (int)this.Element.FontSize);

                return textPaint;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Checked")
            {
                this.Invalidate();
            }
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            int pixels = Util.DpToPixels(this.Context, (int)RadioButtonRenderer.markerSpacing);

            Paint textPaint = this.GetPaint;

            string text = this.Element.Text;
            var bounds = new Rect();
            textPaint.GetTextBounds(text, 0, text.Length, bounds);

            Paint.FontMetrics metrics = textPaint.GetFontMetrics();
            float baseSpacing = Math.Abs(metrics.Ascent - metrics.Descent);
            float outerMarginHeight = baseSpacing * RadioButtonRenderer.OUTER_MARKER;
            float innerMarginHeight = baseSpacing * (isHighlighted ? RadioButtonRenderer.INNER_MARKER_HIGHLIGHTED : RadioButtonRenderer.INNER_MARKER);

            float circleSize = baseSpacing - (2 * outerMarginHeight);
            float circleLeft = pixels;
            float circleTop = (this.Height - circleSize) / 2;
            RectF rectF = new RectF(circleLeft, circleTop, circleLeft + circleSize, circleTop + circleSize);
            canvas.DrawOval(rectF, textPaint);

            float textLeft = circleSize + 2 * pixels;
            // Puts the baseline so the text's bounding box is vertically centred. For Height 60
            // with bounds top -20 and bottom 5, the baseline is (60+25)/2-5=37.5 and the box spans
            // 17.5..42.5.
            float textBottom = ((float)this.Height + bounds.Height()) / 2 - bounds.Bottom;
            if (this.isHighlighted)
            {
                // The text is drawn at about half opacity while pressed.
                textPaint.Alpha = 127;
            }
            canvas.DrawText(this.Element.Text, textLeft, textBottom, textPaint);

            if (this.Element.Checked || this.isHighlighted)
            {
                float innerSize = baseSpacing - (2 * innerMarginHeight);
                float innerDotLeft = pixels + (circleSize - innerSize) / 2;
                float innerDotTop = (this.Height - innerSize) / 2;

                RectF innerDot = new RectF(innerDotLeft, innerDotTop, innerDotLeft + innerSize, innerDotTop + innerSize);
                // The same paint is reused; SetARGB also resets the alpha to 255, so the dot stays
                // opaque even after the pressed text was drawn half-transparent.
                textPaint.SetARGB(255, 255, 127, 42);
                canvas.DrawOval(innerDot, textPaint);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            bool down = e.Action == MotionEventActions.Down;
            bool up = e.Action == MotionEventActions.Up;
            bool cancel = e.Action == MotionEventActions.Cancel;
            if (down || up || cancel)
            {
                // Down sets the pressed state, Up clears it and checks the element, Cancel only
                // clears it; moves leave the state unchanged.
                this.isHighlighted = down;
                if (up)
                {
                    this.Element.Checked = true;
                }
                this.Invalidate();
            }
            return base.OnTouchEvent(e);
        }
    }
}
