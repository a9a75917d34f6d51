/*
 * Checks and requests location permission on behalf of the activity it is given. permissionGps
 * reports the current state and sets up a label that requests access when tapped;
 * requestedGPSPermission asks for coarse and fine location under the request code validation_gps.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using DormeVel.Modelo.Validacion;
using AndroidX.Core.Content;
using Android.Provider;
using AndroidX.Core.App;
using Android.Content.PM;

namespace DormeVel.Droid
{
    public class Permisos
    {
        Context context;
        Android.App.Activity activity;

        /// <summary>
        /// Request code passed to RequestPermissions; the activity's permission-result callback
        /// receives it back.
        /// </summary>
        public static int validation_gps = 2001 ;

        public Permisos(Context context, Android.App.Activity activity)
        {
            this.context = context;
            this.activity = activity;
        }

        /// <summary>
        /// On API 22 and below, permissions are granted at install time, so it returns Alright
        /// without touching the label.
        /// </summary>
        public PermissionVal permissionGps(TextView textView){
            var version = Build.VERSION.SdkInt;
            if (version <= BuildVersionCodes.LollipopMr1)
            {
                return PermissionVal.Alright;
            }

            textView.Text = DormeVel.ResX.RecursosApp.ValidationGPSPermission;

            ((Android.Views.View)textView).Visibility = Android.Views.ViewStates.Visible;
            ((Android.Views.View)textView).Visibility = Android.Views.ViewStates.Invisible;

            ((Android.Views.View)textView).Click += delegate 
            {
                requestedGPSPermission();
            };

            string[] PERMISSIONS = {
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.AccessFineLocation
            };

            // Only fine location decides the outcome: any state other than granted returns
            // PermanentlyDenied, whether or not the user was ever asked.
            if (ContextCompat.CheckSelfPermission(this.activity, Android.Manifest.Permission.AccessFineLocation)
                    == Permission.Granted) {
                return PermissionVal.Alright;
            }

            ActivityCompat.ShouldShowRequestPermissionRationale(activity, Android.Manifest.Permission.AccessFineLocation);
            return PermissionVal.PermanentlyDenied;

        }

        /// <summary>
        /// Returns true in every case; when fine location is missing, it starts the system request
        /// for both permissions, and the outcome arrives later in the activity's callback.
        /// </summary>
        public bool requestedGPSPermission() {

            string[] PERMISSIONS = {
                Android.Manifest.Permission.AccessCoarseLocation,
                Android.Manifest.Permission.AccessFineLocation
            };    
            if (ContextCompat.CheckSelfPermission(this.activity, Android.Manifest.Permission.AccessFineLocation) != Permission.Granted) {
            } else {
                return true;
            }   
            ActivityCompat.ShouldShowRequestPermissionRationale(activity, Android.Manifest.Permission.AccessFineLocation);
            // Permission has not been granted and must be requested.
            ActivityCompat.RequestPermissions(this.activity, PERMISSIONS, Permisos.validation_gps);
            return true;
        }       
    }
}
