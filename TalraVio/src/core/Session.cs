using System;
using TalraVio.core.models;
using TalraVio.core.services;
using System.Collections.Generic;
using Xamarin.Forms;
using TalraVio.pages;
using TalraVio.core;

namespace TalraVio.core
{
	public delegate void SelectedCityInfoCallback ();

	public class Session
	{
		private static UserProfile currentUser;
		private static string deviceId;
		private const string DEVID_FILE = "deviceid.txt";
		private static bool userMustAnswerQuiz;

		/// <summary>
		/// Lazily loads a device id from file, or creates and saves a new GUID when the file is
		/// missing or blank, so anonymous data keeps one key across launches.
		/// </summary>
		public static string DeviceId {
			get {
				if (string.IsNullOrWhiteSpace (deviceId)) {
					var util = DependencyService.Get<IUtilityService> ();

					// Load or generate deviceId, which is needed if not logged in
					deviceId = (util.LoadFile (DEVID_FILE)??string.Empty).Trim();
					if (string.IsNullOrWhiteSpace (deviceId)) {
						deviceId = Guid.NewGuid().ToString("D");
						util.SaveFile (DEVID_FILE, deviceId);
					}
				}

				return deviceId;
			}
		}

		/// <summary>
		/// Set the current user after finishing the authentication
		/// and the database query of its profile.
		/// </summary>
		/// <param name="profile">Current user.</param>
		public static void SetCurrentUser (UserProfile profile)
		{
			currentUser = profile;
		}

		/// <summary>
		/// Login the user with an anonymous account.
		/// </summary>
		public static void LoginAnonymously (Action callback)
		{
			// Query the default city and create an empty
			// profile.
			DependencyService.Get <IDatabaseService> ().Query<string>("cities/default_city", delegate(string defaultCityId, bool hasErrors) {
				// hasErrors is ignored, so on failure the anonymous profile may get a null city.
				currentUser = UserProfile.Anonymous (defaultCityId);
				callback ();
			});
		}

		/// <summary>
		/// Gets or sets the current City identifier.
		/// </summary>
		/// <value>The current city identifier.</value>
		public static string CurrentCityId { 
			get {
				if (currentUser == null) {
					return null;
				} else {
					return currentUser.CurrentCityId;
				}
			}
			// Only signed-in users are saved; for anonymous or missing users the assignment does
			// nothing, not even locally.
			set {
				if (currentUser != null && !currentUser.IsAnonymous ()) {
					DatabaseService.Instance.Update<string> ("users/$uid/profile/current_city_id", value);
					currentUser.CurrentCityId = value;
				}	
			}
		}

		/// <summary>
		/// Check whether the user has selected a city.
		/// </summary>
		public static bool HasSelectedCity {
			get { 
				if (currentUser == null) {
					return false;
				} else {
					return !string.IsNullOrWhiteSpace (currentUser.CurrentCityId);
				}
			}
		}

		/// <summary>
		/// Checks to see if the user is required to answer the quiz.
		/// </summary>
		/// <value><c>true</c> if user must answer quiz; otherwise, <c>false</c>.</value>
		public static bool UserMustAnswerQuiz {
			get {
				return userMustAnswerQuiz;
			}
		}

		/// <summary>
		/// Logouts this instance.
		/// </summary>
		public static void Logout ()
		{
			DependencyService.Get <IAuthenticationService> ().Logout ();
			currentUser = null;
		}

		public static void GetSelectedCityInfo (SelectedCityInfoCallback callback)
		{
		}

		/// <summary>
		/// Queries the city info.
		/// </summary>
		/// <returns>The city info.</returns>
		/// <param name="callback">Callback.</param>
		public static void QueryCityInfo (Action<CityInfo> callback)
		{
			// Database keys are copied into CityId because the stored details don't carry their
			// own key. A failed query, or one with no city list, calls back with null.
			DatabaseService.Instance.Query<CityInfo> ("cities", delegate (CityInfo result, bool hasErrors) {
				if (hasErrors || result == null || result.CityList == null) {
					callback (null);
					return;
				}

				// Set the key used to access the CityDetails in the database.
				foreach (var p in result.CityList) {
					p.Value.CityId = p.Key;
				}

				callback (result);
			});
		}

        /// <summary>
        /// Queries the city info.
        /// </summary>
        /// <param name="cityId">Current CityId of the user.</param>
        /// <param name="callback">Callback.</param>
        public static void QuerySingleCity (string cityId, Action<CityDetails> callback)
        {
            var path = String.Format ("cities/city_list/{0}", cityId);
            DatabaseService.Instance.Query<CityDetails> (path, delegate (CityDetails result, bool hasErrors) {
                // An unknown id or a failed query calls back with null.
                if (result != null) {
                    result.CityId = cityId;
                }

                callback (result);
            });
        }

		/// <summary>
		/// Texts load first so screens built in the callback can call Messages.Get; the profile is
		/// queried only when auth tokens exist.
		/// </summary>
		public static void Init (Action callback)
		{
		    Messages.LoadMessagesFromDatabase(delegate {
    			var database = DependencyService.Get <IDatabaseService> ();

    			// If not logged in, don't retrieve user info
    			if (!DependencyService.Get<IAuthenticationService> ().IsUserAuthenticated) {
        			callback ();
        			return;
    			}

    			database.Query<UserProfile> ("users/$uid/profile", delegate(UserProfile result, bool hasErrors) {
    				currentUser = result;
        			callback ();
    			});
		    });
		}

		/// <summary>
		/// Needs a current user. Signed-in answers go under the user and set the answered flag;
		/// anonymous ones go under the device id with no flag, so they can be sent again.
		/// </summary>
		public static void SaveUserAnswers(Dictionary<string, string> answers)
		{
			if (currentUser.HasAnsweredQuiz) {
				return;
			}

			// Send answers to the server
			if (!currentUser.IsAnonymous ()) {
				DatabaseService.Instance.Update<Dictionary<string, string>> ("users/$uid/answers", answers);
				DatabaseService.Instance.Update ("users/$uid/profile/has_answered_quiz", true);

				currentUser.HasAnsweredQuiz = true;
			} else {
				var path = string.Format ("users_anonymous/{0}/answers", DeviceId);
				DatabaseService.Instance.Update<Dictionary<string, string>> (path, answers);
			}
		}
	}

	/// <summary>
	/// Shortcuts to the platform utility service, which is looked up on each access.
	/// </summary>
	public class Util 
	{
		public static IUtilityService UtilityService {
			get {
				return DependencyService.Get<IUtilityService>();
			}
		}

		public static Size ScreenSize {
			get {
				return UtilityService.GetScreenSize ();
			}
		}

		public static string RemoveDiacritics (string text)
		{
			return DependencyService.Get<IUtilityService> ().RemoveDiacritics (text);
		}

		/// <summary>
		/// Walks up the element parents to the nearest BasePage; if none is found nothing happens.
		/// </summary>
		public static void SetLoading (Element element, bool isLoading)
		{
			// Find parent page
			var parent = element;
			while (parent != null) {
				var basePage = parent as BasePage;
				if (basePage != null) {
					basePage.IsBusyLoading = isLoading;
					return;
				}

				parent = parent.Parent;
			}
		}

		/// <summary>
		/// Creates a FormattedString for options that allows combining
		/// colors inside Strings.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="fontSize">Font size.</param>
		/// <param name="args">Arguments.</param>
		public static FormattedString GetFormatted (string message, 
													double fontSize,
													params object[] args)
		{
			if (message == null) {
				return null;
			}

			// Asterisks toggle bold: odd parts are bold, so "a *b* c" gives plain "a ", bold "b",
			// plain " c". Each part is formatted with the same args separately.
			var parts = message.Split ('*');
			var result = new FormattedString ();
			for (int i = 0; i < parts.Length; i++) {
				string t = string.Format (parts [i], args);
				var span = new Span {
					Text = t,
					FontSize = fontSize
				};
				if (i % 2 == 1) {
					span.FontAttributes = FontAttributes.Bold;
				}
				result.Spans.Add (span);
			}
			return result;
		}
	}
}
