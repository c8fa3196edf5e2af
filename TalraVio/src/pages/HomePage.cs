using System;
using System.Threading.Tasks;
using Xamarin.Forms;

using TalraVio.ui;
using TalraVio.views;
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;

namespace TalraVio.pages {
	public class HomePage : BasePage {
		/// <summary>
		/// Null when the app's main page is neither a HomePage nor a MainPage rooted at one.
		/// </summary>
		public static HomePage Current {
			get { 
				var page = Xamarin.Forms.Application.Current.MainPage;
				var mainPage = page as MainPage;

				if (mainPage != null)
					return mainPage.RootPage as HomePage;

				return page as HomePage; 
			}
		}

		public HomePage () {
			NavigationPage.SetHasNavigationBar (this, false);

			Session.Init (delegate {
				this.LoadView ();

				this.Title = Messages.Get (UIMessage.HOME_SCREEN_NAME);
			});
		}

		/// <summary>
		/// Clears the view to show the spinner, then reloads after 100 ms; throws if no HomePage is
		/// current.
		/// </summary>
		public static void Reload(bool doLoadView = true) {
			var page = HomePage.Current;

			page.CurrentView = null;

			if (!doLoadView)
				return;

			Device.StartTimer (TimeSpan.FromMilliseconds (100), () => {
				page.LoadView();
				return false;
			});
		}

		private async Task LoadView() {
			// if non anonymous user
			if (Session.HasSelectedCity) {
				// Not awaited: the channel view appears whenever the city query calls back. A city
				// that is not in the list shows the home view, as no city does.
				Session.QuerySingleCity (Session.CurrentCityId, (city) => {
					this.SetCurrentView (city == null ? new HomeView () : (View)new ChannelView(city));
				});

				return;
			} 

			await this.SetCurrentView (new HomeView ());
		}
	}
}
