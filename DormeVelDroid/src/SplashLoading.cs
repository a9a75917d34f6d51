/*
 * Shows a translucent, full-screen, portrait-only loading screen with a tinted indeterminate
 * progress bar. It closes when a "close" broadcast reaches its receiver or when the user presses
 * back. Both paths set Result.Ok with a "value" extra of "0" before finishing, so an activity that
 * started it for a result gets the same answer either way.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using DormeVel.ResX;

namespace DormeVel.Droid
{
    [Activity(Theme = "@style/MyTheme.transluentTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashLoading : Activity
    {
        public static RelativeLayout mainP;
        /// <summary>
        /// This is the same action string as AndroidProgressV4.ACTION_CLOSE, so a single "close"
        /// broadcast reaches both activities while both have receivers registered.
        /// </summary>
        public static string ACTION_CLOSE = "close";
        CloseReceiver closeReceiver;

        protected override void OnDestroy()
        {
            // mainP is static and reassigned by each OnCreate, so this clears the layout of the
            // most recently created instance.
            base.OnDestroy();
            mainP.RemoveAllViews();
            System.GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            int height = metrics.HeightPixels;
            int width = metrics.WidthPixels;

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.loading_image);
            mainP = FindViewById<RelativeLayout>(Resource.Id.LayoutLoading);
            mainP.LayoutParameters.Width = width;
            mainP.LayoutParameters.Height = height;
            // Tints the spinner drawable with a fixed color using Multiply blending, which scales
            // the drawable's own colors by that color.
            FindViewById<ProgressBar>(Resource.Id.ProgressBarLoading).IndeterminateDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#B559AA"), PorterDuff.Mode.Multiply);
            closeReceiver = new CloseReceiver(this);
            RegisterReceiver(closeReceiver, new IntentFilter(ACTION_CLOSE), ActivityFlags.GrantWriteUriPermission);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);
            // The base handler still runs; only its return value is replaced by false.
            return false;
        }
        public override void OnBackPressed()
        {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("value", "0");
            SetResult(Result.Ok, returnIntent);
            base.OnBackPressed();
        }

        private class CloseReceiver : BroadcastReceiver
        {
            Activity activity;

            public CloseReceiver(Activity activity)
            {
                this.activity = activity;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action.Equals(SplashLoading.ACTION_CLOSE))
                {
                    Intent returnIntent = new Intent();
                    returnIntent.PutExtra("value", "0");
                    activity.SetResult(Result.Ok, returnIntent);
                    activity.Finish();
                }
            }
        }
    }
}
