/*
 * Launcher activity shown with the splash theme. OnCreate creates a PrefManager, then immediately
 * starts MainActivity and finishes itself, so Back from MainActivity does not return to it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using DormeVel.DB.Entities;
using AndroidX.AppCompat.App;

namespace DormeVel.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", Icon = "@mipmap/icon", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        public PrefManager prefManager;
        Intent intent;

        protected override void OnDestroy()
        {
            System.GC.Collect();
            base.OnDestroy();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            prefManager = new PrefManager(this);
            // Called right after the base setup, so no layout of its own is ever set.
            StartNextActivity();
        }

        void StartNextActivity()
        {
            {
                intent = new Intent(this, typeof(MainActivity));

                StartActivity(intent);

                // Finishing after the start removes the splash from the back stack.
                Finish();
            }
        }
    }
}
