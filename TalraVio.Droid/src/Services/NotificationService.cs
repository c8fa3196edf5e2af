/*
 * Subscribes and unsubscribes the device to Firebase Cloud Messaging topics named by the caller,
 * through the shared FirebaseMessaging instance. It is registered so shared code can reach it
 * through DependencyService.
 */
using Android.Content;
using TalraVio.core.services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Firebase;
using Firebase.Messaging;
using Android.Util;
using Firebase.Iid;
using Android.App;
using Android;
using Java.Lang;

[assembly: Xamarin.Forms.Dependency(typeof(TalraVio.Droid.Services.NotificationService))]

namespace TalraVio.Droid.Services
{
    public class NotificationService : INotificationService
    {
        public void SubscribeToChannel(string name)
        {
            FirebaseMessaging firebase = FirebaseMessaging.Instance;
            firebase.SubscribeToTopic(name);
        }

        public void UnsubscribeChannel(string name)
        {
            FirebaseMessaging firebase = FirebaseMessaging.Instance;
            firebase.UnsubscribeFromTopic(name);
        }
    }
}
