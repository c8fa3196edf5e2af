/*
 * Home screen shown to a user with no selected city. It offers email registration, Facebook login
 * or anonymous use. Email opens NewUserPage. The other two paths show a loading state, call the
 * login service and reload the home page once it calls back. As an IAppView it reports a fixed
 * name, so each time it is shown it is logged by BasePage.LogViewChange.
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

namespace TalraVio.views {
	public class HomeView : StackLayout, IAppView {

		//layout
		private Label lblTitle;
		private Label lblDesc;
		private Label lblLoginInfo;

		private Separator separator;

		private Button btnLoginEmail;
		private Button btnLoginFacebook;
		private Button btnSkipRegistration;

		public HomeView () {
			Orientation = StackOrientation.Vertical;

			CreateControls ();
			TranslateForm ();
		}

		/// <summary>
		/// Adds the children in display order: title, description, separator, login info and three
		/// login buttons.
		/// </summary>
		private void CreateControls () {
			lblTitle = new Label () {
				LabelType = LabelType.Title
			};

			lblTitle.HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, false);

			this.Children.Add (lblTitle);



			lblDesc = new Label () {
				LabelType = LabelType.Regular
			};

			lblDesc.HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, false);
			lblDesc.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);

			this.Children.Add (lblDesc);


			separator = new Separator ();
			this.Children.Add (separator);

					lblLoginInfo = new Label () {
						LabelType = LabelType.Regular
					};

					lblLoginInfo.HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, false);
			lblLoginInfo.Opacity = 1;
					this.Children.Add (lblLoginInfo);



					// LOGIN BUTTONS
					btnLoginEmail = new Button ();
					btnLoginEmail.Margin = new Thickness (10, 0);
					btnLoginEmail.IconResource = "btn_email";
					btnLoginEmail.IconBackgroundColor = Color.FromHex ("bb271e");
					btnLoginEmail.ButtonStyle = ButtonStyle.Icon;
					btnLoginEmail.Clicked += BtnLoginEmail_Clicked;

					this.Children.Add (btnLoginEmail);



					btnLoginFacebook = new Button ();
					btnLoginFacebook.Margin = new Thickness (10, 5);
					btnLoginFacebook.IconResource = "btn_facebook";
					btnLoginFacebook.IconBackgroundColor = Color.FromHex ("3b5998");
					btnLoginFacebook.ButtonStyle = ButtonStyle.Icon;
					btnLoginFacebook.Clicked += BtnLoginFacebook_Clicked;

					this.Children.Add (btnLoginFacebook);

					btnSkipRegistration = new Button ();
					btnSkipRegistration.Margin = new Thickness (10, 0, 10, 10);
					btnSkipRegistration.IconResource = "btn_anonymous";
					btnSkipRegistration.IconBackgroundColor = Color.FromHex ("65686e");
					btnSkipRegistration.ButtonStyle = ButtonStyle.Icon;
					btnSkipRegistration.Clicked += BtnSkipRegistration_Clicked;

					this.Children.Add (btnSkipRegistration);
		}

		/// <summary>
		/// Must run after CreateControls because it writes into those controls; the login info is
		/// formatted using the label's own font size.
		/// </summary>
		private void TranslateForm () {
			lblTitle.Text = Messages.Get (UIMessage.HOME_SCREEN_TITLE);
			lblDesc.Text = Messages.Get (UIMessage.HOME_SCREEN_DESCRIPTION);
			lblLoginInfo.FormattedText = Messages.GetFormatted (UIMessage.HOME_SCREEN_LOGIN_INFO, lblLoginInfo.FontSize);
			btnLoginEmail.Text = Messages.Get (UIMessage.HOME_SCREEN_LOGIN_EMAIL);
			btnLoginFacebook.Text = Messages.Get (UIMessage.HOME_SCREEN_LOGIN_FACEBOOK);
			btnSkipRegistration.Text = Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ANONYMOUS);
		}
			
		async void BtnLoginEmail_Clicked(object sender, EventArgs e) {
			NewUserPage newUserPage = new NewUserPage ();
			await Navigation.PushAsync(newUserPage);
		}

		/// <summary>
		/// The button is disabled while the login runs and is enabled again in the callback,
		/// whatever the result.
		/// </summary>
		void BtnLoginFacebook_Clicked(object sender, EventArgs e) {
			Util.SetLoading (this, true);
			btnLoginFacebook.IsEnabled = false;

			DependencyService.Get<IAuthenticationService> ().CreateUserWithFacebook ((AuthCreateUserStatus result, UserProfile userProfile) => {
				Util.SetLoading (this, false);
				btnLoginFacebook.IsEnabled = true;

				// An error shows an alert, a cancel leaves the screen as it is, and any other
				// status stores the user and reloads the home page.
				if (result == AuthCreateUserStatus.Error) {
					Application.Current.MainPage.DisplayAlert (Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ERROR_TITLE), Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ERROR_MESSAGE), Messages.Get (UIMessage.HOME_SCREEN_LOGIN_ERROR_OK));
					return;
				} 

				if (result != AuthCreateUserStatus.UserCancelled) {
					Session.SetCurrentUser (userProfile);
					HomePage.Reload ();
				}
			});
		}

		/// <summary>
		/// Shows the loading state, then reloads the home page when the anonymous login calls back;
		/// no result is checked.
		/// </summary>
		void BtnSkipRegistration_Clicked(object sender, EventArgs e) {
			Util.SetLoading (this, true);

			Session.LoginAnonymously (() => {
				Util.SetLoading (this, false);
				HomePage.Reload ();
			});
		}

		public void OnShow() {
		}

		/// <summary>
		/// Returns true with the name HomeView and empty parameters, so LogViewChange logs every
		/// show.
		/// </summary>
		public bool GetViewNameAndParms(out string viewName, out Dictionary<string, string> parms) {
			viewName = "HomeView";
			parms = new Dictionary<string, string> ();
			return true;
		}
	}
}
