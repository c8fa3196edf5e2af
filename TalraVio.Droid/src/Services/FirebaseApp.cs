/*
 * Startup routine for Firebase: it initialises the default app only if it does not exist yet, then
 * enables offline persistence for the Realtime Database. It keeps the "ui", "cities" and
 * "questions" paths synced locally, and finally initialises analytics with the same activity.
 */
using Android.Content;
using TalraVio.core.services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Firebase;
using Firebase.Messaging;
using System.Diagnostics;
using Android.Util;
using Firebase.Iid;
using Android.App;
using Android;
using Java.Lang;
using Firebase.Database;
using Firebase.Auth;

namespace TalraVio.Droid.Services
{
    class FirebaseApp
    {
        private const string FB_APP_NAME = "[DEFAULT]";
        /// <summary>
        /// Passes through to the Firebase SDK's default app.
        /// </summary>
        public static Firebase.FirebaseApp Instance { get { return Firebase.FirebaseApp.Instance; } }

        public static void Init(Android.App.Activity activity)
        {
            // Stays true while no "[DEFAULT]" app exists, so initialization is still needed.
            bool missingInstance = true;

            var apps = Firebase.FirebaseApp.GetApps(activity);
            foreach (var app in apps)
            {
                if (app.Name == FB_APP_NAME)
                {
                    missingInstance = false;
                    break;
                }
            }
            if (missingInstance)
            {
                Firebase.FirebaseApp.InitializeApp(activity.ApplicationContext);
            }

            var db = FirebaseDatabase.Instance;
            try
            {
                // Firebase accepts this only before the database is first used and throws
                // otherwise; the empty catch lets a repeated Init go on.
                db.SetPersistenceEnabled(true);
            }
            catch { }
            // KeepSynced keeps these paths cached and updated locally even when no listener is
            // attached.
            db.GetReference("ui").KeepSynced(true);
            db.GetReference("cities").KeepSynced(true);
            db.GetReference("questions").KeepSynced(true);

            TalraVio.Droid.Services.AnalyticsService.Init(activity,activity.ApplicationContext);
        }
    }
}
