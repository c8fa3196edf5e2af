// Stand-in for the Android device's screen and touch (not part of the product): prints the page a
// person would see, numbering what can be tapped or typed in, and takes the commands.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using TalraVio.core.models;
using TalraVio.pages;
using TalraVio.ui;
using RadioButton = TalraVio.ui.RadioButton;

namespace TalraVio.StandIn {
	public static class Screen {
		const string USAGE = "commands: tap N, type N TEXT, back, quit";

		static readonly List<object> numbered = new List<object> ();
		static readonly StringBuilder text = new StringBuilder ();

		/// <summary>
		/// The page a person sees: the top modal page, or the main page; of a navigation page its
		/// current page.
		/// </summary>
		static Page Top {
			get {
				var main = Application.Current.MainPage;
				return main.Navigation.ModalStack.LastOrDefault () ?? main;
			}
		}

		public static void Print () {
			numbered.Clear ();
			text.Clear ();
			var top = Top;
			var page = (top as NavigationPage)?.CurrentPage ?? top;
			text.AppendLine ("== " + page.Title + " ==");
			foreach (var item in top.ToolbarItems.Union (page.ToolbarItems)) {
				Number (item, "toolbar: " + item.Text);
			}
			Show (page);
			Host.Out.Write (text);
		}

		static void Show (Element element) {
			if (element is VisualElement visual && !visual.IsVisible) {
				return;
			}
			switch (element) {
			case RadioButton radio:
				Number (radio, (radio.Checked ? "(x) " : "( ) ") + radio.Text);
				return;
			case Xamarin.Forms.Label label:
				var shown = label.FormattedText == null ? label.Text : string.Concat (label.FormattedText.Spans.Select (s => s.Text));
				if (!string.IsNullOrEmpty (shown)) {
					text.AppendLine (shown.Replace ('\n', ' '));
				}
				return;
			case Xamarin.Forms.Button button:
				Number (button, "[" + button.Text + "]" + (button.IsEnabled ? "" : " (disabled)"));
				return;
			case InputView field:
				Number (field, "field \"" + (field as Entry)?.Placeholder + (field as SearchBar)?.Placeholder + "\": " + field.Text);
				return;
			case Image image:
				text.AppendLine ("image: " + ((image.Source as FileImageSource)?.File ?? image.Source?.ToString ()));
				return;
			case ActivityIndicator spinner:
				if (spinner.IsRunning) {
					text.AppendLine ("(loading)");
				}
				return;
			case ListView list:
				// Every item of ItemsSource is printed as a group and its rows listed, whatever
				// IsGroupingEnabled says, unlike Xamarin.Forms, which shows the items as flat rows
				// unless grouping is enabled.
				foreach (var group in list.ItemsSource ?? new object [0]) {
					text.AppendLine ("-- " + group + " --");
					foreach (var row in (IEnumerable)group) {
						var cell = (TextCell)list.ItemTemplate.CreateContent ();
						cell.BindingContext = row;
						var selected = row == list.SelectedItem || row == (list as CityList)?.SelectedCity;
						Number ((list, row), cell.Text + (selected ? " (selected)" : ""));
					}
				}
				return;
			}
			foreach (var child in ((IElementController)element).LogicalChildren) {
				Show (child);
			}
		}

		static void Number (object target, string shown) {
			numbered.Add (target);
			text.AppendLine ("  " + numbered.Count + ". " + shown);
		}

		public static void Run (string line) {
			var words = line.Trim ().Split (' ', 3);
			object target = null;
			if (words.Length > 1 && int.TryParse (words [1], out var n) && n >= 1 && n <= numbered.Count) {
				target = numbered [n - 1];
			}

			if (words [0] == "back" && words.Length == 1) {
				Back ();
			} else if (words [0] == "type" && target is InputView field) {
				field.Text = words.Length > 2 ? words [2] : string.Empty;
			} else if (words [0] == "tap" && target != null) {
				Tap (target);
			} else {
				Host.Out.WriteLine (USAGE);
			}
		}

		static void Tap (object target) {
			switch (target) {
			case ToolbarItem item:
				((IMenuItemController)item).Activate ();
				break;
			case Xamarin.Forms.Button button:
				if (button.IsEnabled) {
					((IButtonController)button).SendClicked ();
				}
				break;
			case RadioButton radio:
				// As RadioButtonRenderer's touch does.
				radio.Checked = true;
				break;
			case (ListView list, object row):
				// As CityListRenderer does when the selected item changes.
				list.SelectedItem = row;
				if (list is CityList cities) {
					cities.SelectedCity = row as CityDetails;
				}
				break;
			}
		}

		/// <summary>
		/// MainActivity.OnBackPressed's rule: the current BasePage may keep the press; else a modal
		/// page closes, or the page pops.
		/// </summary>
		static void Back () {
			var main = Application.Current.MainPage;
			if (main is MainPage mainPage && mainPage.CurrentPage is BasePage page && !page.OnNavigateBack ()) {
				return;
			}
			if (main.Navigation.ModalStack.Count > 0) {
				main.Navigation.PopModalAsync ();
			} else if (main.Navigation.NavigationStack.Count > 1) {
				main.Navigation.PopAsync ();
			}
		}
	}
}
