/*
 * Builds a white header with a logo above a thin black line, in either a full or a compact form.
 * The CompactMode setter swaps the logo and top padding, clears the height request and recomputes
 * sizes, and OnSizeAllocated recomputes them after each layout.
 */
using Xamarin.Forms;

namespace TalraVio.ui
{
	public class Header : GradientView
	{
		/// <summary>
		/// This starts as true so that the constructor's CompactMode = false passes the change
		/// check and sets up the full layout.
		/// </summary>
		private bool compactMode = true;
		private Image logo;

		public Header ()
		{
			HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			StartColor = Color.FromHex ("fff");
			EndColor = Color.FromHex ("fff");

			var stack = new StackLayout {
				Spacing = 0
			};

			logo = new Image {
				Opacity = 0.87,
				HorizontalOptions = new LayoutOptions (LayoutAlignment.Center, false),
				VerticalOptions = new LayoutOptions (LayoutAlignment.Center, true)
			};
			stack.Children.Add (logo);

			var line = new BoxView {
				Color = Color.Black,
				HeightRequest = 0.5,
				VerticalOptions = new LayoutOptions (LayoutAlignment.End, false)
			};
			stack.Children.Add (line);

			Content = stack;
			CompactMode = false;
		}
		public bool CompactMode {
			get { 
				return compactMode; 
			}
			set {
				if (value != compactMode) {
					compactMode = value;
					HeightRequest = -1;
					Padding = new Thickness (0, compactMode ? 10 : 0, 0, 0);
					logo.Source = ImageSource.FromFile (compactMode ? "logo_dalrirel_blue_small" : "logo_dalrirel_blue");

					SetHeightRequest ();
				}
			}
		}

		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);
			SetHeightRequest ();
		}

		void SetHeightRequest ()
		{
			var parent = Application.Current.MainPage;

			if (CompactMode) {
				HeightRequest = 60;
				logo.WidthRequest = -1;
				logo.HeightRequest = 42;
			} else if (parent != null && HeightRequest < 0) {
				// Full mode sizes itself only while HeightRequest is unset (-1). For example, a
				// page 600 high and 400 wide gives a header 180 high and a logo 240 wide, with the
				// width capped at 260.
				HeightRequest = parent.Height * 0.3;
				logo.WidthRequest = System.Math.Min (260, parent.Width * 0.6);
				logo.HeightRequest = -1;
			}
		}
	}
}
