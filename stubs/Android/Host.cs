// Stands in for the device under the platform: what Mono.Android gets from a phone (screen, main
// thread, resources on disk, services, people). stubs/Device sets Host.Current to a host of its own;
// until then every call here says that it needs one.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Runtime
{
    public class Host
    {
        public static Host Current { get; set; } = new Host();

        protected static NotSupportedException NoDevice(string what)
        {
            return new NotSupportedException(what + " needs the device (stubs/Device)");
        }

        // The main thread.
        public virtual void Post(Action action) { throw NoDevice("the main thread"); }
        public virtual void PostDelayed(Action action, long delayMillis) { throw NoDevice("the main thread"); }

        // Activities and services; requestCode is -1 for StartActivity, fragment the one that asked for a result.
        public virtual void StartActivity(Context from, Intent intent, int requestCode, AndroidX.Fragment.App.Fragment fragment) { throw NoDevice("StartActivity"); }
        public virtual void Finish(Activity activity) { throw NoDevice("Finish"); }
        public virtual ComponentName StartService(Context from, Intent service) { throw NoDevice("StartService"); }
        public virtual Java.Lang.Object GetSystemService(Context context, string name) { throw NoDevice("GetSystemService"); }

        // The app's resources and assets.
        public virtual View Inflate(Context context, int layoutId, ViewGroup root) { throw NoDevice("Inflate"); }
        public virtual void InflateMenu(Context context, int menuId, IMenu menu) { throw NoDevice("MenuInflater"); }
        public virtual string GetString(int resId) { throw NoDevice("string resources"); }
        public virtual Animation LoadAnimation(Context context, int animId) { throw NoDevice("LoadAnimation"); }
        public virtual Stream OpenAsset(string fileName) { throw NoDevice("assets"); }
        public virtual Stream OpenDrawable(int drawableId) { throw NoDevice("drawables"); }
        public virtual string PackageName { get { throw NoDevice("PackageName"); } }
        public virtual PackageInfo GetPackageInfo(string packageName) { throw NoDevice("GetPackageInfo"); }
        public virtual Intent GetLaunchIntentForPackage(string packageName) { throw NoDevice("GetLaunchIntentForPackage"); }
        public virtual string GetSecureSetting(string name) { throw NoDevice("Settings.Secure"); }

        // What a person sees and answers.
        public virtual void Show(Dialog dialog) { throw NoDevice("dialogs"); }
        public virtual void Dismiss(Dialog dialog) { throw NoDevice("dialogs"); }
        public virtual void Show(Toast toast) { throw NoDevice("toasts"); }
        public virtual void Notify(int id, Notification notification) { throw NoDevice("notifications"); }
        public virtual Permission CheckSelfPermission(Context context, string permission) { throw NoDevice("permissions"); }
        public virtual void RequestPermissions(Activity activity, string[] permissions, int requestCode) { throw NoDevice("permissions"); }
        public virtual bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { throw NoDevice("permissions"); }
        public virtual Task<ZXing.Result> Scan() { throw NoDevice("the barcode scanner"); }

        // Google Play services.
        public virtual string GetInstanceIdToken(Context context, string authorizedEntity, string scope) { throw NoDevice("InstanceID"); }
    }
}
