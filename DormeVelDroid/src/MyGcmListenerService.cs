/*
 * Receives push messages, reads the message, title and three acme values from the payload, logs
 * the sender and message, and posts a notification. Tapping the notification opens MainActivity
 * with the three acme values as extras, and the notification then dismisses itself.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.OS;
using Android.Util;
using Android.Preferences;
using Android.Graphics;
using Android.Content.Res;
using DormeVel.Modelo.Configuracion;
using Android.Media;

namespace DormeVel.Droid
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class MyGcmListenerService : GcmListenerService
    {

        // Missing keys come back as null from Bundle.GetString and are passed on unchanged.
        public override void OnMessageReceived(string from, Bundle data)
        {
            string message = data.GetString("message");
            string title = data.GetString("title");
            string acme1 = data.GetString("acme1");
            string acme2 = data.GetString("acme2");
            string acme3 = data.GetString("acme3");

            Log.Debug("MyGcmListenerService", "From:    " + from);
            Log.Debug("MyGcmListenerService", "Message: " + message);

            SendNotification(message, title, acme1, acme2, acme3);
        }

        void SendNotification(string message, string title, string acme1, string acme2, string acme3)
        {
            System.Random random = new System.Random();
            // Random.Next(1, 1000) returns a value from 1 to 999. A repeated id makes Notify
            // replace the notification already shown under it.
            var notificationId = random.Next(1, 1000);
            var intent = new Intent(this, typeof(MainActivity));
            intent.PutExtra("acme1", acme1);
            intent.PutExtra("acme2", acme2);
            intent.PutExtra("acme3", acme3);

            // With ClearTop, if MainActivity is already in the task, the activities above it are
            // closed and it receives this intent.
            intent.AddFlags(ActivityFlags.ClearTop);

            // Request code is the notification id with OneShot: each notification gets its own
            // PendingIntent, and UpdateCurrent refreshes the extras if an id repeats.
            var pendingIntent = PendingIntent.GetActivity(this, notificationId, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);


            Notification.BigTextStyle expandedStyle = new Notification.BigTextStyle();

            // The big-text style only sets the summary line here; the message also goes into the
            // content text.
            expandedStyle.SetSummaryText(message);


            var notificationBuilder = new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.icono)

                .SetContentTitle(title)
                .SetContentText(message)
                .SetSubText("Dravivio compañia de seguros")
                .SetStyle(expandedStyle)
                .SetAutoCancel(true)
                .SetDefaults(NotificationDefaults.Lights | NotificationDefaults.Sound | NotificationDefaults.Vibrate)
                .SetContentIntent(pendingIntent);

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

            // Posts under the random id, which is also the PendingIntent request code.
            notificationManager.Notify(notificationId, notificationBuilder.Build());



        }
        private void generateid()
        {
        }

    }
}
