/*
 * Shows a city chooser as a navigation page rooted in a CityPage, passing the selection properties
 * through to it and adding a toolbar item.
 */
using System;
using Xamarin.Forms;

using TalraVio.core;
using TalraVio.core.models;
using TalraVio.ui;

namespace TalraVio.pages {
	public class CityNavPage : NavigationPage {

		private ToolbarItem btnSelect;

		private CityPage page;

		public event EventHandler OnSelectCity;


		public CityDetails SelectedCity {
			get { return page.SelectedCity; }
			set { page.SelectedCity = value; }
		}

		public string SelectedCityId {
			get { return page.SelectedCityId; }
			set { page.SelectedCityId = value; }
		}

		public CityNavPage () : base(new CityPage()) {
			page = (CurrentPage as CityPage);

			btnSelect = new ToolbarItem ();
			btnSelect.Text = Messages.Get (UIMessage.CITIES_SCREEN_SELECT_CITY);
			btnSelect.Clicked += BtnSelect_Clicked;

			this.ToolbarItems.Add (btnSelect);
		}

		/// <summary>
		/// Subscribers are notified before the modal is popped, so they can still read
		/// SelectedCity.
		/// </summary>
		void BtnSelect_Clicked (object sender, EventArgs e) {
			if (OnSelectCity != null) {
				OnSelectCity (this, e);
			}

			Navigation.PopModalAsync (true);
		}
	}
}
