/*
 * Renders Textbox as an entry on a white rounded background, with the native control's own
 * background made transparent and small inner padding. When the element has a NextTextbox at the
 * time it is attached, the keyboard action becomes Next, and pressing it moves focus to that box.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Android.Widget;
using TalraVio.ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Textbox), typeof(TalraVio.Droid.TextboxRenderer))]

namespace TalraVio.Droid
{
	public class TextboxRenderer : EntryRenderer
	{
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var margins = Util.DpToPixels(this.Context, 5);

                var paintDrawable = new PaintDrawable(Android.Graphics.Color.White);
                paintDrawable.SetCornerRadius(margins);
                // The rounded white shape sits on the renderer's container rather than on the
                // native control, whose background is cleared below.
                this.Background = paintDrawable;
                
                // Zero outer padding lets the native control fill the rounded background; the text
                // inset comes from the control's own padding.
                this.SetPadding(0, 0, 0, 0); 

                if (Control != null)
                {
                    Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    Control.SetPadding(margins, 2, margins, 2); 

                    var txtbox = this.Element as Textbox;
                    if (txtbox != null && txtbox.NextTextbox != null)
                    {
                        Control.ImeOptions = ImeAction.Next;
                        // Hooked only when NextTextbox is set at element change, so a NextTextbox
                        // assigned later gets no Next action.
                        Control.EditorAction += Control_EditorAction;
                    }
                }
            }
        }

        void Control_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            var txtbox = this.Element as Textbox;
            if (txtbox == null) return;

            // Other editor actions, such as Done, fall through without moving focus.
            if (e.ActionId == ImeAction.Next && txtbox.NextTextbox != null)
            {
                txtbox.NextTextbox.Focus();
            }
        }
    }
}
