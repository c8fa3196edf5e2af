/*
 * Label subclass that styles itself by LabelType: centered text with a platform font, size and
 * opacity for each type, and larger sizes on screens at least 340 wide. The constructor applies
 * the Regular style and then sets white text. Setting LabelType restyles only when the value
 * changes.
 */
using TalraVio.core;
using Xamarin.Forms;

namespace TalraVio.ui
{
    public class Label : Xamarin.Forms.Label
	{
		private LabelType type = LabelType.Regular;
        private static bool isBigScreen;

        /// <summary>
        /// Screen width is read once, before the class is first used, so later size changes don't
        /// alter font sizes.
        /// </summary>
        static Label()
        {
            isBigScreen = Util.ScreenSize.Width >= 340;
        }

        public LabelType LabelType {
			get { return type; }
			set {
				if (value != type) {
					type = value;
					SetLabelStyle();
				}
            }
		}

		public Label()
		{
			SetLabelStyle();
            TextColor = Color.White;
        }

        /// <summary>
        /// Returns null on platforms other than iOS and Android, and that null is then assigned to
        /// FontFamily.
        /// </summary>
        private string OnPlatform(string iOs, string android)
        {
            if (Device.RuntimePlatform == Device.iOS)
                return iOs;
            if (Device.RuntimePlatform == Device.Android)
                return android;
            return null;
        }

        private void SetLabelStyle()
        {
            HorizontalTextAlignment = TextAlignment.Center;

            // Only Title and Regular set Opacity, and only Title sets Margin, so changing type
            // keeps values left by the earlier type; for example, Title followed by Subtitle keeps
            // the 15-unit margins.
            switch (LabelType)
			{
				case LabelType.Title:
                    FontFamily = OnPlatform("HelveticaNeue-Thin", "sans-serif-thin");
                    FontSize = 24;
					Opacity = 1;
					Margin = new Thickness (0, 15, 0, 15);
					break;

				case LabelType.Subtitle:
                    FontFamily = OnPlatform("HelveticaNeue-Medium", "sans-serif-medium");
                    FontSize = isBigScreen ? 15 : 13;
					break;

				case LabelType.Regular:
                    FontFamily = OnPlatform("HelveticaNeue", "sans-serif");
                    FontSize = isBigScreen ? 16 : 14;
					Opacity = 0.7;
					break;

                case LabelType.Bold:
                    // On Android the Bold style uses the plain family plus the Bold attribute.
                    FontFamily = OnPlatform("HelveticaNeue-Bold", "sans-serif");
                    if (Device.RuntimePlatform == Device.Android)
                        FontAttributes = FontAttributes.Bold;
                    FontSize = isBigScreen ? 16 : 14;
                    break;
            }
        }
    }
}
