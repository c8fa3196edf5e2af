/*
 * Logs analytics events to Firebase Analytics and is registered for DependencyService lookup. Init
 * must run before any LogEvent, since it sets the shared static instance and turns collection on.
 * Event arguments are copied into a Bundle as string values.
 */
using Android.App;
using Android.OS;
using Firebase;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Diagnostics;
using TalraVio.core.services;

[assembly: Xamarin.Forms.Dependency(typeof(TalraVio.Droid.Services.AnalyticsService))]

namespace TalraVio.Droid.Services
{
    class AnalyticsService : IAnalyticsService
	{
		static Android.App.Activity mainActivity;
		static FirebaseAnalytics inst;


        public void LogEvent(string evt, Dictionary<string, string> args)
        {
            Bundle bundle = new Bundle();
            if (args != null)
            {
                foreach (var item in args)
                {
                    bundle.PutString(item.Key, item.Value);
                }
            }
            // Before Init has run, inst is null and this call throws a NullReferenceException.
            inst.LogEvent(evt, bundle);
        }

		internal static void Init(Android.App.Activity activity, Android.Content.Context context)
		{
			mainActivity = activity;
			inst = FirebaseAnalytics.GetInstance (context);
			inst.SetAnalyticsCollectionEnabled (true);
		}
	}
}
