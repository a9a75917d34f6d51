/*
 * Receives push broadcasts for the receive, registration and retry actions, accepting only senders
 * that hold the send permission. On each broadcast it takes a partial wake lock and releases it at
 * once, without reading the intent.
 */
using Android.App;
using Android.OS;
using Android.Content;

namespace DormeVel.Droid
{
    /// <summary>
    /// All three filters carry the same category, so only broadcasts tagged with it reach
    /// OnReceive.
    /// </summary>
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "pe.com.dravivio.dormevel.dormevel" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "pe.com.dravivio.dormevel.dormevel" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "pe.com.dravivio.dormevel.dormevel" })]
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND", Exported = false)]
    public class MyGCMBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            PowerManager.WakeLock sWakeLock = PowerManager.FromContext(context)
                .NewWakeLock(WakeLockFlags.Partial, "GCM Broadcast Reciever Tag");

            sWakeLock.Acquire();
            sWakeLock.Release();
        }
    }

}
