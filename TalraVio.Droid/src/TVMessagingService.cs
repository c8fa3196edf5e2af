/*
 * Receives Firebase Cloud Messaging events and writes one log line under the tag "TV" for each
 * received message, sent message and server-side deletion, then passes each event on to the base
 * implementation.
 */
using System;
using Android.App;
using Android.Util;
using Firebase.Messaging;

namespace TalraVio.Droid
{
    [Service(Name = "com.dalrirel.talravio.TVMessagingService")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class TVMessagingService : FirebaseMessagingService
    {
        // Only the event is logged; nothing in the message is read.
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Info("TV", " GCM: OnMessageReceived");
            base.OnMessageReceived(message);
        }

        public override void OnMessageSent(String msgId)
        {
            Log.Info("TV", " GCM: OnMessageSent");
            base.OnMessageSent(msgId);
        }

        public override void OnDeletedMessages()
        {
            Log.Info("TV", " GCM: OnDeletedMessages");
            base.OnDeletedMessages();
        }
    }
}
