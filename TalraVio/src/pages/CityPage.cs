using System.Threading.Tasks;
using Xamarin.Forms;

using TalraVio.core;
using TalraVio.core.models;
using TalraVio.ui;

namespace TalraVio.pages {
	public class CityPage : ContentPage {
		//layout
		private SearchBar searchBar;
		private CityList mainView;
		private ActivityIndicator spinner;

		public CityDetails SelectedCity {
			get { return mainView.SelectedCity; }
			set { mainView.SelectedCity = value; }
		}

		public string SelectedCityId {
			get { return mainView.SelectedCityId; }
			set { mainView.SelectedCityId = value; }
		}


		public CityPage() {
			this.Title = Messages.Get(UIMessage.CITIES_SCREEN_NAME);

			NavigationPage.SetHasNavigationBar (this, true);

			StackLayout stack = new StackLayout () {
				Spacing = 0
			};

			this.Content = stack;
			this.BackgroundColor = Color.White;

			//top bar with search box
			searchBar = new SearchBar ();
			searchBar.Placeholder = Messages.Get(UIMessage.CITIES_SCREEN_FILTER_PLACEHOLDER);
			searchBar.TextChanged += SearchBar_TextChanged;

			stack.Children.Add (searchBar);

			//spinner row
			spinner = new ActivityIndicator () {
				IsRunning = true
			};

			stack.Children.Add (spinner);

			//main list
			mainView = new CityList();

			stack.Children.Add (mainView);

			//data
			LoadCities ();
		}

		/// <summary>
		/// The query starts on a worker thread, while UI updates are marshalled back to the main
		/// thread. With no cities the chooser closes and the city stays as it was.
		/// </summary>
		private void LoadCities () {
			Task.Run (() => {
				Session.QueryCityInfo ((CityInfo cityInfo) => {
					Device.BeginInvokeOnMainThread(() => {
						if (cityInfo == null) {
							Navigation.PopModalAsync ();
							return;
						}

						mainView.SetCityInfo(cityInfo);

						spinner.IsVisible = false;
						// Hidden spinner is swapped for the list, which fades in from transparent
						// over 250 ms.
						mainView.Opacity = 0;
						mainView.IsVisible = true;

						mainView.FadeTo(1, 250);
					});
				});
			});
		}

		/// <summary>
		/// Filters on every keystroke.
		/// </summary>
		void SearchBar_TextChanged (object sender, TextChangedEventArgs e) {
			mainView.CityFilter = searchBar.Text;
		}
	}
}
