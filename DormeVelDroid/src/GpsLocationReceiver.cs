/*
 * Answers any broadcast it receives by sending a new broadcast with the action "GPSCHANGE"; the
 * Fragment constructor ignores its argument.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.Fragment.App;

namespace DormeVel.Droid
{
    public class GpsLocationReceiver : BroadcastReceiver
    {
        public GpsLocationReceiver()
        {
        }

        public GpsLocationReceiver(AndroidX.Fragment.App.Fragment fragment)
        {
        }

        public override void OnReceive(Context context, Intent intent) {
            context.SendBroadcast(new Intent("GPSCHANGE"));
        }
    }
}
