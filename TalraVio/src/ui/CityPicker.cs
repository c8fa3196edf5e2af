using Xamarin.Forms;
using System;
using TalraVio.pages;
using TalraVio;
using TalraVio.core.models;

namespace TalraVio.ui
{
	/// <summary>
	/// A control that allows opening the CityPage to select one of the TV cities
	/// in our list.
	/// </summary>
	public class CityPicker : Button
	{
	    /// <summary>
	    /// Only SelectedCity sets this, so Text always matches the chosen city or is empty.
	    /// </summary>
	    private CityDetails selectedCity;

		public CityPicker ()
		{
			HeightRequest = 30;
			FontFamily = "HelveticaNeue";
			FontSize = 17;
			Clicked += Handle_Clicked;
        }

		/// <summary>
	    /// Query/set the selected City
	    /// </summary>
	    /// <value>The selected city.</value>
	    public CityDetails SelectedCity { 
            get {
                return selectedCity;
            }
            set {
                selectedCity = value;
                if (value != null) {
					Text = selectedCity.City;
				} else {
					Text = string.Empty;
				}
            }
        }
	
		/// <summary>
		/// Opens the city chooser modally, seeded with the current city; the pick is copied back
		/// when the page raises OnSelectCity.
		/// </summary>
		async void Handle_Clicked (object sender, EventArgs e)
		{
            var cityNavPage = new CityNavPage();
            cityNavPage.SelectedCity = selectedCity;
            cityNavPage.OnSelectCity += (object s, EventArgs ee) => {
                SelectedCity = cityNavPage.SelectedCity;
            };
			await Navigation.PushModalAsync (cityNavPage);
		}
	}
}
