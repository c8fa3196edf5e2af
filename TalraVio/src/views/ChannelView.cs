/*
 * Shows the channel for one city: the city name, a large channel number, whether the signal is
 * digital or analog, notes about the transition date, and buttons to take the quiz, change city or
 * log out. The constructor adds the controls from top to bottom and then fills them from
 * currentCity through SetCityInfo. SetCityInfo runs again whenever the city picker reports a
 * selection. A city counts as digital when ChDigital is above zero. Otherwise the analog channel
 * is shown, the warning label appears and SubscribeToChannel is called for that city.
 */
using TalraVio.core;
using TalraVio.core.models;
using TalraVio.core.services;
using System.Collections.Generic;
using TalraVio.ui;
using Xamarin.Forms;
using TalraVio.pages;
using Label = TalraVio.ui.Label;
using Button = TalraVio.ui.Button;

namespace TalraVio.views
{
    public class ChannelView : StackLayout, IAppView
    {
        /// <summary>
        /// City whose data is shown; it is replaced when another city is picked and is read by
        /// GetViewNameAndParms.
        /// </summary>
        CityDetails currentCity;

        public BoxLabel boxChannelInfo;

        public Label lblCity;
        public Label lblSignal;
        public Label lblSignalInfo;
        public Label lblSignalWarning;
        public Button btnTakeQuiz;
        public Button btnChangeCity;

        public ChannelView (CityDetails city)
        {
            currentCity = city;

            lblCity = new Label
            {
                LabelType = LabelType.Title,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Children.Add(lblCity);

            boxChannelInfo = new BoxLabel();
            Children.Add(boxChannelInfo);

            lblSignal = new Label
            {
                LabelType = LabelType.Subtitle,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Children.Add(lblSignal);

            lblSignalInfo = new Label
            {
                LabelType = LabelType.Regular,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Children.Add(lblSignalInfo);

            lblSignalWarning = new Label
            {
                LabelType = LabelType.Regular,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Children.Add(lblSignalWarning);

            var stack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = 10
            };
            Children.Add(stack);

            btnTakeQuiz = new Button{ TextColor = Button.Green, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
            stack.Children.Add(btnTakeQuiz);

            btnChangeCity = new Button{ TextColor = Button.Blue, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
            stack.Children.Add(btnChangeCity);

            // The logout button is kept local: its handler ends the session and reloads the home
            // page.
            Button btnLogout = new Button{ HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
			btnLogout.Text = "@Logout";
			btnLogout.Clicked += (sender, e) =>
			{
				Session.Logout();
				HomePage.Reload(true);
			};
			stack.Children.Add(btnLogout);

			string showLogout = Messages.Get(UIMessage.SHOW_LOGOUT_BUTTON);
			// Visible only when the SHOW_LOGOUT_BUTTON message is exactly "yes".
			btnLogout.IsVisible = (showLogout == "yes");

            btnTakeQuiz.Clicked += BtnTakeQuiz_Clicked;
            btnChangeCity.Clicked += BtnChangeCity_Clicked;

            // Must run after every control exists, because it writes into all of them.
            SetCityInfo();
        }

        void SetCityInfo()
        {
            var city = currentCity;

            lblCity.Text = city.City;

            var formatted = new FormattedString();

            // Font names default to the iOS families and are switched on Android; other platforms
            // keep the iOS names.
            string digitalFont = "HelveticaNeue";
            string analogFont = "HelveticaNeue-UltraLight";
            if (Device.RuntimePlatform == Device.Android)
            {
                digitalFont = "sans-serif";
                analogFont = "sans-serif-thin";
            }

            formatted.Spans.Add(new Span
            {
                Text = $"{Messages.Get(UIMessage.SIGNAL_SCREEN_CHANNEL)}\n",
                FontSize = 24,
                FontFamily = digitalFont
            });

            // A digital channel is drawn as the integer part, a small dot and one decimal digit.
            // For example, 7.25 gives Floor 7, then Floor(72.5 % 10) = 2, shown as 7.2. Further
            // decimals are dropped, not rounded.
            if (city.ChDigital > 0)
            {
                var ch_intPart = System.Math.Floor(city.ChDigital).ToString();
                formatted.Spans.Add(new Span
                {
                    Text = ch_intPart,
                    FontSize = 70,
                    FontFamily = analogFont
                });
                formatted.Spans.Add(new Span
                {
                    Text = ".",
                    FontSize = 30
                });
                var ch_afterDecimal = System.Math.Floor((city.ChDigital * 10) % 10).ToString();
                formatted.Spans.Add(new Span
                {
                    Text = ch_afterDecimal,
                    FontSize = 70,
                    FontFamily = analogFont
                });
            }
            else
            {
                // When ChDigital is zero or negative, the analog channel number is shown as it is.
                var ch_intPart = city.ChAnalog.ToString();
                formatted.Spans.Add(new Span
                {
                    Text = ch_intPart,
                    FontSize = 70,
                    FontFamily = analogFont
                });
            }
            boxChannelInfo.FormattedText = formatted;

            lblSignal.Text = Messages.Get((city.ChDigital > 0) ?
                UIMessage.SIGNAL_SCREEN_DIGITAL_SIGNAL : UIMessage.SIGNAL_SCREEN_ANALOG_SIGNAL);
 
            // The info text is first built from the transition date. If that date is already past,
            // it is replaced by the digital warning message, which uses lblSignal's font size.
            lblSignalInfo.FormattedText = Messages.GetFormatted(UIMessage.SIGNAL_SCREEN_SIGNAL_INFO,
                                                               lblSignalInfo.FontSize, city.TransitionDate);
            if (city.TransitionDate < System.DateTime.Now)
            {
                lblSignalInfo.FormattedText = Messages.GetFormatted(UIMessage.SIGNAL_SCREEN_SIGNAL_WARNING_DIGITAL,
                                                                   lblSignal.FontSize);
            }

            lblSignalWarning.Text = Messages.Get(UIMessage.SIGNAL_SCREEN_SIGNAL_WARNING);
            lblSignalWarning.IsVisible = (city.ChDigital <= 0);

            btnTakeQuiz.Text = Messages.Get(UIMessage.SIGNAL_SCREEN_BUTTON_QUIZ);
            btnChangeCity.Text = Messages.Get(UIMessage.SIGNAL_SCREEN_BUTTON_CITY);

            // The subscription name is "city_" plus the id, so id 12 gives "city_12". It is
            // requested on every SetCityInfo call for a non-digital city, including after a city
            // change.
            if (city.ChDigital <= 0)
            {
                NotificationService.Instance.SubscribeToChannel("city_" + city.CityId);
            }
        }

        public void OnShow()
        {
        }

        /// <summary>
        /// Reports a fixed view name with the current city name as its only parameter, and always
        /// returns true.
        /// </summary>
        public bool GetViewNameAndParms (out string viewName, out Dictionary<string, string> parms)
        {
            viewName = "ChannelView";
            parms = new Dictionary<string, string>();
            parms.Add("City", currentCity.City);
            return true;
        }

        /// <summary>
        /// Pushes a new QuizPage onto this view's navigation stack.
        /// </summary>
        async void BtnTakeQuiz_Clicked (object sender, System.EventArgs e)
        {
            QuizPage quiz = new QuizPage();
            await Navigation.PushAsync(quiz);
        }

        /// <summary>
        /// Opens the city picker modally with the current city preselected. The handler is attached
        /// before the push, so a selection made there updates this view.
        /// </summary>
        async void BtnChangeCity_Clicked (object sender, System.EventArgs e)
        {
            CityNavPage changeCity = new CityNavPage();
            changeCity.SelectedCity = currentCity;

            changeCity.OnSelectCity += (s, ee) =>
            {
                // After a pick, the new city replaces currentCity and becomes the session's
                // current city id. The display is refreshed before LogViewChange receives this
                // view.
                currentCity = changeCity.SelectedCity;

                Session.CurrentCityId = currentCity.CityId;
                SetCityInfo();

                BasePage.LogViewChange(this);
            };
            await Navigation.PushModalAsync( changeCity );
        }
    }
}
