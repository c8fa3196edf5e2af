using Xamarin.Forms;

namespace TalraVio.ui
{
	/// <summary>
	/// Creates a label with a box styled background.
	/// </summary>
	public class BoxLabel : Label
	{
		public BoxLabel ()
		{
			// Fixed 120 height with centered text on white, so short and long texts fill the same
			// box.
			HeightRequest = 120;
			Opacity= 1;
			BackgroundColor = Color.White;
			TextColor = Color.FromRgb (0.3, 0.3, 0.3);
			VerticalTextAlignment = TextAlignment.Center;
			HorizontalTextAlignment = TextAlignment.Center;
		}
	}
}
