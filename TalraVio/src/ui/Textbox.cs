using Xamarin.Forms;

namespace TalraVio.ui
{
	/// <summary>
	/// Adapts the behavior of the normal Entry element.
	/// </summary>
	public class Textbox : Entry
	{
		/// <summary>
		/// Allows controllers to set the field that it should focus
		/// when the user clicks Enter.
		/// </summary>
		/// <value>The next textbox.</value>
		public Entry NextTextbox {
			get;set;
		}

		public Textbox ()
		{
			// Only Android gets a fixed 30 height; other platforms keep the default Entry height.
			if (Device.RuntimePlatform == Device.Android) {
				HeightRequest = 30;
			}
		}
	}
}
