/*
 * Builds the e-mail sign-up form as a vertical stack of labels and inputs and takes every text
 * from Messages. On submit it checks the fields and passes them to the platform's
 * IAuthenticationService. The constructor must create the controls before TranslateForm sets text
 * on them. On success the returned profile becomes the session user, the home page reloads and
 * navigation returns to the root; on failure an alert is shown and the form stays as it was.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;
using TalraVio.pages;
using TalraVio.ui;

using Label = TalraVio.ui.Label;
using Button = TalraVio.ui.Button;
using RadioButton = TalraVio.ui.RadioButton;

namespace TalraVio.views {
	/// <summary>
	/// E-mail sign-up screen: name, e-mail, city and gender.
	/// </summary>
	public class NewUserView : StackLayout, IAppView {

		//layout
		private Label lblTitle;
		private Label lblUser;
		private Label lblEmail;
		private Label lblCity;
		private Label lblGender;

		private Textbox txtUser;
		private Textbox txtEmail;
		private CityPicker pckCity;

		private RadioButton rbMale;
		private RadioButton rbFemale;

		private Button btnSubmit;

		public NewUserView () {
			Orientation = StackOrientation.Vertical;

			CreateControls ();
			TranslateForm ();
		}

		private void CreateControls () {
			lblTitle = new Label () {
				LabelType = LabelType.Title
			};
			this.Children.Add (lblTitle);

			lblUser = new Label ();
			this.Children.Add (lblUser);

			txtUser = new Textbox ();
			this.Children.Add (txtUser);

			lblEmail = new Label ();
			this.Children.Add (lblEmail);

			txtEmail = new Textbox ();
			txtEmail.Keyboard = Keyboard.Email;
			txtUser.NextTextbox = txtEmail;
			this.Children.Add (txtEmail);

			lblCity = new Label ();
			this.Children.Add (lblCity);

			// The city list needs a selected city to open on, so the picker starts on the default
			// city; with no cities it starts empty.
			pckCity = new CityPicker ();
			this.Children.Add (pckCity);

			// The selection is set on the main thread whichever thread the answer comes on. A null
			// cityInfo leaves SelectedCity null, which blocks submit until a city is chosen.
			Session.QueryCityInfo ((CityInfo cityInfo) => {
				Device.BeginInvokeOnMainThread (() => {
					pckCity.SelectedCity = cityInfo?.CityList [cityInfo.DefaultCity];
				});
			});

			lblGender = new Label ();
			this.Children.Add (lblGender);

			var rbManager = new RadioButtonManager ();

			rbMale = new RadioButton ();
			rbManager.AddRadioButton (rbMale);
			this.Children.Add (rbMale);

			rbFemale = new RadioButton ();
			rbManager.AddRadioButton (rbFemale);
			this.Children.Add (rbFemale);

			btnSubmit = new Button ();
			btnSubmit.Clicked += BtnSubmit_Clicked;
			this.Children.Add (btnSubmit);
		}

		private void TranslateForm () {
			lblTitle.Text = Messages.Get (UIMessage.NEWUSER_SCREEN_TITLE);
			lblUser.Text = Messages.Get (UIMessage.NEWUSER_LABEL_USER);
			lblEmail.Text = Messages.Get (UIMessage.NEWUSER_LABEL_EMAIL);
			lblCity.Text = Messages.Get (UIMessage.NEWUSER_LABEL_CITY);
			lblGender.Text = Messages.Get (UIMessage.NEWUSER_LABEL_GENDER);
			rbMale.Text = Messages.Get (UIMessage.NEWUSER_LABEL_GENDER_MALE);
			rbFemale.Text = Messages.Get (UIMessage.NEWUSER_LABEL_GENDER_FEMALE);
			btnSubmit.Text = Messages.Get (UIMessage.NEWUSER_BUTTON_SUBMIT);
		}

		void ShowLoginError (UIMessage message) {
			// The alert is not awaited, so the method returns as soon as the alert is shown.
			Application.Current.MainPage.DisplayAlert (Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ERROR_TITLE), Messages.Get (message), Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ERROR_OK));
		}

		void BtnSubmit_Clicked (object sender, EventArgs e) {
			var city = pckCity.SelectedCity;
			// Whitespace-only input counts as empty.
			if (string.IsNullOrWhiteSpace (txtUser.Text) || string.IsNullOrWhiteSpace (txtEmail.Text) || city == null) {
				ShowLoginError (UIMessage.NEWUSER_ERROR_FIELDS);
				return;
			}

			// Loading shows and the button stays disabled until the callback runs.
			Util.SetLoading (this, true);
			// Disabled until the callback runs, to stop a second sign-up in the meantime.
			btnSubmit.IsEnabled = false;

			// When neither box is checked the result is male, because only rbFemale is tested.
			string gender = rbFemale.Checked ? "female" : "male";
			DependencyService.Get<IAuthenticationService> ().CreateUserWithEmail (txtUser.Text, txtEmail.Text, city.CityId, gender, async (AuthCreateUserStatus result, UserProfile userProfile) => {
				// Loading and the button are reset before the status is checked, so every outcome
				// re-enables the form.
				Util.SetLoading (this, false);
				btnSubmit.IsEnabled = true;

				// Both failures show the same login error; any other status, such as
				// UserCancelled, matches neither branch and leaves the form unchanged.
				if (result == AuthCreateUserStatus.Error || result == AuthCreateUserStatus.UserAlreadyExists) {
					ShowLoginError (UIMessage.HOME_SCREEN_LOGIN_ERROR_MESSAGE);
					return;
				}

				if (result == AuthCreateUserStatus.OK) {
					Session.SetCurrentUser (userProfile);
					HomePage.Reload ();
					// The root is the HomePage that App places under MainPage, so the user lands
					// on the reloaded home page, now signed in.
					await Navigation.PopToRootAsync ();
				}
			});
		}

		/// <summary>
		/// Nothing is refreshed when the view is shown, so whatever was typed stays.
		/// </summary>
		public void OnShow () {
		}

		/// <summary>
		/// Always logged as "NewUserView" with no parameters.
		/// </summary>
		public bool GetViewNameAndParms (out string viewName, out Dictionary<string, string> parms) {
			viewName = "NewUserView";
			parms = new Dictionary<string, string> ();
			return true;
		}
	}
}
