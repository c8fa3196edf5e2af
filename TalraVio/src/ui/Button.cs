/*
 * Button subclass with a fixed default look. The constructor sets the margin, a 40-unit height,
 * dark grey text and a white background, then applies the Regular style. The static Red, Green and
 * Blue colors are offered for callers to use as text color.
 */
using System;
using Xamarin.Forms;

namespace TalraVio.ui
{
    public class Button : Xamarin.Forms.Button
	{
		private ButtonStyle style;

        public static readonly Color Red = Color.FromHex("800000");
        public static readonly Color Green = Color.FromHex("008000");
        public static readonly Color Blue = Color.FromHex("000080");

		public ButtonStyle ButtonStyle {
			get { return style; }
			set { SetButtonStyle(value); }
		}

		public Color IconBackgroundColor { get; set; }
		public String IconResource { get; set; }

		/// <summary>
		/// Stores the style first so the getter reports it, then sets a medium font family on iOS
		/// or Android only; other platforms keep their current font.
		/// </summary>
		private void SetButtonStyle(ButtonStyle btstyle)
		{
            this.style = btstyle;

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    FontFamily = "HelveticaNeue-Medium";
                    break;
                case Device.Android:
                    FontFamily = "sans-serif-medium";
                    break;
            }

			switch (btstyle)
			{
				case ButtonStyle.Regular:
					FontSize = 14;
					break;

				case ButtonStyle.Icon:
					FontSize = 14;
					break;
			}
		}

		public Button()
		{ 
			Margin = new Thickness (10, 0, 10, 10);
			HeightRequest = 40;
			TextColor = Color.FromHex("333");
            BackgroundColor = Color.White;
            SetButtonStyle(ButtonStyle.Regular);
		}
	}
}
