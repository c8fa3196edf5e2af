/*
 * Hosts the Xamarin.Forms app on Android as the landscape launcher activity. OnCreate sets up
 * Google Play services, the Facebook SDK, AuthService and Firebase before Forms is initialized and
 * App is loaded. The static Instance gives other code the running activity. Activity results go to
 * the auth callback handler, and the back button first asks the current BasePage inside MainPage
 * whether to go on. A separate service logs the Firebase instance token each time it is refreshed.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using TalraVio.Droid.Services;
using TalraVio.pages;
using TalraVio.service;

namespace TalraVio.Droid
{
    [Activity(Label = "TV Digital", Icon = "@drawable/app_logo", Theme = "@style/MyTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Landscape, Name = "com.dalrirel.talravio.MainActivity")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private static MainActivity instance;
        internal static MainActivity Instance { get { return instance; } }
        protected override void OnCreate(Bundle bundle)
        {
            // Set first, so Instance is already valid while the setup calls below run; each newly
            // created activity replaces it.
            instance = this;

            // These must be assigned before base.OnCreate, which reads them to build the tab bar
            // and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            Android.Gms.Common.GoogleApiAvailability.Instance.MakeGooglePlayServicesAvailable(this);
            // Skips a second SdkInitialize when the activity is created again in the same process.
            if (!Xamarin.Facebook.FacebookSdk.IsInitialized)
            {
                Xamarin.Facebook.FacebookSdk.SdkInitialize(ApplicationContext);
            }
            AuthService.Init();
            TalraVio.Droid.Services.FirebaseApp.Init(this);
            // Forms must be initialized before LoadApplication can build the App.
            global::Xamarin.Forms.Forms.Init(this, bundle);

            LoadApplication(new App());
        }

        protected override void OnResume()
        {
            base.OnResume();

            Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White));
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The handler takes the result code as an int, so the enum is cast.
            AuthService.CallbackHandler.OnActivityResult(requestCode, (int)resultCode, data);
        }


        public override void OnBackPressed()
        {
            if (Xamarin.Forms.Application.Current.MainPage is MainPage mp)
            {

                if (mp.CurrentPage is BasePage basePage)
                {
                    // Returning false consumes the press; true, or any other page, falls through
                    // to the default back handling.
                    if (!basePage.OnNavigateBack())
                    {
                        return;
                    }
                }
            }
            base.OnBackPressed();
        }
    }

    [Service(Name = "com.dalrirel.talravio.FCMIdService")]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FCMIdService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            base.OnTokenRefresh();

            string refreshedToken = FirebaseInstanceId.Instance.Token;

            System.Console.WriteLine("Refreshed token: " + refreshedToken);
        }
    }
}
