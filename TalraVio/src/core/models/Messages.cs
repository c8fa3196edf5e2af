/*
 * Caches UI strings from the database's ui node and looks them up by UIMessage name. Session.Init
 * calls LoadMessagesFromDatabase first, and until that callback stores the result, every lookup
 * returns an empty string. GetFormatted then passes the text through Util.GetFormatted to build
 * bold spans.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using TalraVio.core.services;
using TalraVio.core;

namespace TalraVio.core.models
{
    /// <summary>
    /// Member names double as database keys, because Get looks up the enum name, so renaming a
    /// member changes which string it finds.
    /// </summary>
    public enum UIMessage {
		SHOW_LOGOUT_BUTTON,
        HOME_SCREEN_TITLE,
        HOME_SCREEN_DESCRIPTION,
        HOME_SCREEN_LOGIN_INFO,
        HOME_SCREEN_LOGIN_EMAIL,
        HOME_SCREEN_LOGIN_FACEBOOK,
        HOME_SCREEN_LOGIN_ANONYMOUS,
        HOME_SCREEN_NAME,
        HOME_SCREEN_LOGIN_ERROR_TITLE,
        HOME_SCREEN_LOGIN_ERROR_MESSAGE,
        HOME_SCREEN_LOGIN_ERROR_OK,
        NEWUSER_SCREEN_TITLE,
        NEWUSER_LABEL_USER,
        NEWUSER_LABEL_EMAIL,
        NEWUSER_LABEL_CITY,
        NEWUSER_LABEL_GENDER,
        NEWUSER_LABEL_GENDER_MALE,
        NEWUSER_LABEL_GENDER_FEMALE,
        NEWUSER_BUTTON_SUBMIT,
        NEWUSER_ERROR_FIELDS,
		SIGNAL_SCREEN_DIGITAL_SIGNAL,
		SIGNAL_SCREEN_ANALOG_SIGNAL,
		SIGNAL_SCREEN_SIGNAL_INFO,
        SIGNAL_SCREEN_BUTTON_QUIZ,
		SIGNAL_SCREEN_BUTTON_CITY,
		SIGNAL_SCREEN_CHANNEL,
		SIGNAL_SCREEN_SIGNAL_WARNING,
		SIGNAL_SCREEN_SIGNAL_WARNING_DIGITAL,
		CITIES_SCREEN_NAME,
		CITIES_SCREEN_SELECT_CITY,
		CITIES_SCREEN_FILTER_PLACEHOLDER,
    }

    public class Messages
    {
        /// <summary>
        /// Only LoadMessagesFromDatabase sets this, and it replaces the whole dictionary on each
        /// load.
        /// </summary>
        private static Dictionary<string,string> messages;

        /// <summary>
        /// Load all messages from the database to the cache.
        /// Called when starting the program.
        /// </summary>
        /// <param name="callback">Callback.</param>
        internal static void LoadMessagesFromDatabase (Action callback)
        {
            DatabaseService.Instance.Query<Dictionary<string, string>> ("ui", delegate(Dictionary<string, string> result, bool hasErrors) {
                messages = result;
                callback ();
            });
        }

        /// <summary>
        /// Retrieves a message from the database
        /// </summary>
        /// <param name="message">Message ID</param>
        public static string Get (UIMessage message)
        {
            if (messages == null) {
                return string.Empty;
            }

            var key = Enum.GetName (typeof(UIMessage), message);
            // A missing key returns the key name itself, such as HOME_SCREEN_TITLE, so
            // untranslated entries still show visible text.
            if (!messages.ContainsKey (key)) {
                return key;
            } else {
                return messages [key];
            }
        }

		public static FormattedString GetFormatted (UIMessage message, double fontSize, params object[] args)
		{
			// Asterisks in the stored text mark bold parts. For "a *b* c", the part "b" becomes
			// bold, and args fill the {0} placeholders in each part.
			return Util.GetFormatted(Get(message), fontSize, args);
		}
    }
}
