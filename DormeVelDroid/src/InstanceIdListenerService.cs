/*
 * When the platform signals a refreshed instance ID token, starts RegistrationIntentService so a
 * new token is fetched, stored and sent to the server.
 */
using Android.App;
using Android.Content;
using Android.Gms.Iid;

namespace DormeVel.Droid
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    public class InstanceIdListenerService: InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            var intent = new Intent(this, typeof(RegistrationIntentService));
            StartService(intent);
        }
    }
}
