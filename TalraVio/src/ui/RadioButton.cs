/*
 * A Label that carries a bindable Checked flag, defaulting to false, and styles itself as small
 * white medium-weight italic text on a transparent background.
 */
using Xamarin.Forms;

namespace TalraVio.ui
{
	public class RadioButton : Label
	{
		public static readonly BindableProperty CheckedProperty =
			BindableProperty.Create("Checked", typeof(bool), typeof(RadioButton),
				default(bool), BindingMode.OneWay);

		public bool Checked
		{
			get{return (bool)GetValue(CheckedProperty);}
			set{ SetValue(CheckedProperty, value);}
		}

		public RadioButton ()
		{
			BackgroundColor = Color.Transparent;
			TextColor = Color.White;
			FontSize = 13;
			// Platforms other than iOS and Android keep the default font family and no italic
			// attribute.
			switch (Device.RuntimePlatform) {

			case Device.iOS:
				FontFamily = "HelveticaNeue-MediumItalic";
				break;
			case Device.Android:
				FontFamily = "sans-serif-medium";
				FontAttributes = FontAttributes.Italic;
				break;
			}
		}
	}
}
