/*
 * Renders CityPicker through this namespace's ButtonRenderer, which C# name lookup prefers over
 * the imported one, so it keeps the icon handling. It then left-aligns and vertically centres the
 * text, with 5 dp side padding and 2 px top and bottom.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TalraVio.ui;

[assembly: ExportRenderer(typeof(CityPicker), typeof(TalraVio.Droid.CityPickerRenderer))]

namespace TalraVio.Droid
{
	public class CityPickerRenderer : ButtonRenderer
	{
		protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.Button> e)
		{
			base.OnElementChanged (e);
            if (e.NewElement !=null && Control != null)
            {
                var margins = Util.DpToPixels(this.Context, 5);
                Control.SetPadding(margins, 2, margins, 2);
                Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
            }
        }
    }
}
