/*
 * Box view drawn as a one-unit-high white line at 0.7 opacity.
 */
using Xamarin.Forms;

namespace TalraVio.ui
{
    public class Separator : BoxView
    {
        public Separator()
		{
            Color = Color.White;
            Opacity = 0.7;
			HeightRequest = 1;
        }
    }
}
