/*
 * Shows and hides a blocking loading indicator over an activity. On API level 20 and later,
 * AlertLoading shows a non-cancelable ProgressDialog and keeps it in a field. Below that level it
 * starts the AndroidProgressV4 activity, which registers a receiver for the "close" broadcast and
 * finishes itself when one arrives. Dismiss must follow loading on the same AlertLoading: on newer
 * devices it dismisses the stored dialog, and on older ones it sends the broadcast that the
 * receiver waits for.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;

namespace DormeVel.Droid
{
    public class AlertLoading
    {
        Activity activity;
        ProgressDialog progress;
        public AlertLoading(Activity activity) { this.activity = activity; }

        public void loading()
        {
            if ((int)Build.VERSION.SdkInt >= 20)
            {
                progress = new ProgressDialog(activity);
                progress.SetCustomTitle(null);
                progress.SetMessage(ResX.RecursosApp.Cargando);
                progress.SetCancelable(false);
                progress.Show();
                return;
            }

            Intent intent = new Intent(activity, typeof(AndroidProgressV4));
            activity.StartActivity(intent);
        }

        /// <summary>
        /// TaskDismiss is async void, so the returned task completes once TaskDismiss reaches its
        /// first await or returns, not after the close broadcast has gone out.
        /// </summary>
        public Task Dismiss() { return Task.Run(() => { TaskDismiss(); }); }

        public async void TaskDismiss()
        {
            if ((int)Build.VERSION.SdkInt >= 20)
            {
                progress.Dismiss();
            }
            else
            {
                // The broadcast goes out about 100 ms after the call, and the receiver waits
                // another 100 ms before finishing the activity.
                await Task.Delay(100);
                Intent intent = new Intent(AndroidProgressV4.ACTION_CLOSE);
                activity.SendBroadcast(intent);
                await Task.Delay(100);
            }
        }
    }

    [Activity(Theme = "@style/MyTheme.loadingV4Theme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AndroidProgressV4 : Activity
    {
        /// <summary>
        /// This is static, so it holds the layout of the most recently created instance.
        /// </summary>
        public static RelativeLayout mainP;
        public static string ACTION_CLOSE = "close";
        /// <summary>
        /// Set in OnCreate and cleared by the receiver after it requests Finish;
        /// progressActivityIsOpen exposes it.
        /// </summary>
        private static bool progressIsRun;
        FirstReceiver firstReceiver;

        public static bool progressActivityIsOpen()
        {
            return progressIsRun;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            DisplayMetrics metrics = Resources.DisplayMetrics;
            int height = metrics.HeightPixels;
            int width = metrics.WidthPixels;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.loading_blur);
            mainP = FindViewById<RelativeLayout>(Resource.Id.mainP);
            // The root layout is sized to the full display in pixels so the overlay covers the
            // whole screen.
            mainP.LayoutParameters.Height = height;
            mainP.LayoutParameters.Width = width;
            firstReceiver = new FirstReceiver(this);
            // The receiver is registered here and unregistered in OnDestroy, so a close broadcast
            // acts only while this instance exists.
            RegisterReceiver(firstReceiver, new IntentFilter(ACTION_CLOSE), ActivityFlags.GrantWriteUriPermission);
            progressIsRun = true;
        }
        protected override void OnDestroy()
        {
            UnregisterReceiver(firstReceiver);
            base.OnDestroy();
        }
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // The base handler still runs; only its return value is replaced by false.
            base.OnKeyDown(keyCode, e);
            return false;
        }

        private class FirstReceiver : BroadcastReceiver
        {
            Activity activity;

            public FirstReceiver(Activity activity) { this.activity = activity; }

            public override async void OnReceive(Context context, Intent intent)
            {
                if (intent.Action.Equals(AndroidProgressV4.ACTION_CLOSE))
                {
                    await Task.Delay(100);
                    activity.Finish();
                    AndroidProgressV4.progressIsRun = false;
                }
            }
        }
    }
}
