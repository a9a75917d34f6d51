// Stands in for what Android gives an app from the phone: the app's resources (layouts, menus,
// strings by locale, animations, drawables, assets, manifest), the activity stack and services,
// dialogs, toasts, notifications, outside intents, permissions, the camera scanner, the push
// token and the device id. The Phone drives it and shows what it keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Device
{
    sealed class PhoneHost : Host
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace App = "http://schemas.android.com/apk/res-auto";

        readonly Phone phone;
        readonly MainThread main;
        readonly string appDir, dataDir;
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        readonly Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();
        readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        readonly List<Type> viewTypes;
        readonly XElement manifest;
        TaskCompletionSource<ZXing.Result> scan;
        string nextScan;

        public PhoneHost(Phone phone, MainThread main, Assembly app, string dataDir)
        {
            this.phone = phone;
            this.main = main;
            this.dataDir = dataDir;
            appDir = Path.GetDirectoryName(app.Location);
            var designer = app.GetCustomAttribute<ResourceDesignerAttribute>();
            foreach (Type kind in app.GetType(designer.FullName, true).GetNestedTypes().Concat(typeof(Android.Resource).GetNestedTypes()))
            {
                if (!names.TryGetValue(kind.Name, out var byId)) names[kind.Name] = byId = new Dictionary<int, string>();
                foreach (FieldInfo f in kind.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                    byId.TryAdd((int)f.GetRawConstantValue(), f.Name);
            }
            viewTypes = typeof(View).Assembly.GetExportedTypes().Concat(app.GetExportedTypes())
                .Where(t => typeof(View).IsAssignableFrom(t) || typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(t)).ToList();
            manifest = XDocument.Load(Path.Combine(appDir, "Properties", "AndroidManifest.xml")).Root;
            Activities = app.GetTypes().Where(t => t.GetCustomAttribute<ActivityAttribute>() != null).ToList();
            ServiceTypes = app.GetTypes().Where(t => typeof(Service).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            VersionCode = int.Parse(manifest.Attribute(A + "versionCode").Value);
        }

        public List<Type> Activities { get; }
        public List<Type> ServiceTypes { get; }
        public int VersionCode { get; set; }
        public LocationManager Location { get; } = new LocationManager();
        public string SenderId { get; private set; }
        public bool Scanning { get { return scan != null; } }

        public string Name(string kind, int id) { return names.TryGetValue(kind, out var m) && m.TryGetValue(id, out string n) ? n : null; }

        public int Id(string kind, string name)
        {
            foreach (var e in names[kind]) if (e.Value == name) return e.Key;
            throw new InvalidOperationException("no " + kind + " resource named " + name);
        }

        // A resource reference such as @string/inicio or @+id/x, or the text itself.
        string Value(string text)
        {
            if (text != null && text.StartsWith("@string/")) return String(text.Substring(8));
            return text;
        }

        int IdOf(XElement e)
        {
            string v = (string)e.Attribute(A + "id");
            return v == null ? 0 : Id("Id", v.Substring(v.IndexOf('/') + 1));
        }

        public string String(string name)
        {
            string lang = Java.Util.Locale.Default.ToString().Split('_')[0];
            // Only the language part of the locale picks a folder, so a region folder such as
            // values-es-rMX is never read, unlike Android, which tries it before values-es.
            return (Strings("values-" + lang).TryGetValue(name, out string s) || Strings("values").TryGetValue(name, out s)) ? s
                : throw new InvalidOperationException("no string resource " + name);
        }

        Dictionary<string, string> Strings(string folder)
        {
            if (strings.TryGetValue(folder, out var found)) return found;
            var map = new Dictionary<string, string>();
            string file = Path.Combine(appDir, "Resources", folder, "strings.xml");
            if (File.Exists(file))
                foreach (XElement s in XDocument.Load(file).Root.Elements("string"))
                    map[(string)s.Attribute("name")] = s.Value.Trim('"').Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
            return strings[folder] = map;
        }

        XElement Xml(string folder, string name) { return XDocument.Load(Path.Combine(appDir, "Resources", folder, name + ".xml")).Root; }

        // ---- The main thread ----

        public override void Post(Action action) { main.Post(action); }
        public override void PostDelayed(Action action, long delayMillis) { main.PostDelayed(action, delayMillis); }

        // Runs on the main thread: now when called there, else as soon as it pumps.
        void OnMain(Action action) { if (main.IsCurrent) action(); else main.Post(action); }

        // ---- Activities and services ----

        public override void StartActivity(Context from, Intent intent, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            // An intent with no component is only recorded in phone.Sent, whereas Android resolves
            // it and throws ActivityNotFoundException when no app handles it.
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            Type target = intent.Component?.Type;
            if (target == null)
            {
                OnMain(() => phone.Sent.Add(intent));
                return;
            }
            if (!Activities.Contains(target)) throw new ActivityNotFoundException("Unable to find explicit activity class " + target.Name);
            main.Post(() => phone.Open(from, intent, requestCode, fragment));
        }

        public override void Finish(Activity activity) { main.Post(() => phone.Close(activity)); }

        // One instance per service, started from the main thread once the caller's code is done;
        // an intent service handles each intent on a thread of its own.
        public override ComponentName StartService(Context from, Intent service)
        {
            Type type = service.Component?.Type;
            if (type == null || !ServiceTypes.Contains(type)) return null;
            Service s = GetService(type);
            main.Post(() =>
            {
                if (s is IntentService) main.RunInBackground(() => s.PerformStart(service));
                else s.PerformStart(service);
            });
            return service.Component;
        }

        public Service GetService(Type type)
        {
            lock (services)
            {
                if (!services.TryGetValue(type, out Service s)) services[type] = s = (Service)Activator.CreateInstance(type);
                return s;
            }
        }

        public override Java.Lang.Object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.LocationService: return Location;
                case Context.NotificationService: return new NotificationManager();
                case Context.ConnectivityService: return new Android.Net.ConnectivityManager();
                case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case Context.LayoutInflaterService: return LayoutInflater.From(context);
                default: return null;
            }
        }

        // ---- Resources ----

        public override View Inflate(Context context, int layoutId, ViewGroup root)
        {
            // The root argument is never used here: the built view is not attached to it.
            string name = Name("Layout", layoutId) ?? throw new InvalidOperationException("no layout " + layoutId);
            // These built-in layouts give a bare TextView instead of Android's inflated layout.
            if (layoutId == Android.Resource.Layout.SimpleListItem1 || layoutId == Android.Resource.Layout.SimpleSpinnerDropDownItem
                || layoutId == Android.Resource.Layout.SimpleListItemSingleChoice)
                return new TextView(context);
            return Build(Xml("layout", name), context);
        }

        View Build(XElement e, Context context)
        {
            if (e.Name.LocalName == "fragment") return BuildFragment(e, context);
            Type type = ViewType(e.Name.LocalName) ?? throw new InvalidOperationException("no view class for <" + e.Name.LocalName + ">");
            var view = (View)Activator.CreateInstance(type, context);
            view.Id = IdOf(e);
            // Only id, text, hint, visibility and app:menu are read; every other attribute is
            // ignored, while Android applies them all.
            if (view is TextView text)
            {
                if (e.Attribute(A + "text") != null) text.Text = Value((string)e.Attribute(A + "text"));
                if (e.Attribute(A + "hint") != null) text.Hint = Value((string)e.Attribute(A + "hint"));
            }
            string visibility = (string)e.Attribute(A + "visibility");
            if (visibility != null) view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            string menu = (string)e.Attribute(App + "menu");
            if (menu != null && view is Google.Android.Material.Navigation.NavigationView nav)
                InflateMenu(menu.Substring(menu.IndexOf('/') + 1), nav.Menu);
            foreach (XElement child in e.Elements())
                ((ViewGroup)view).AddView(Build(child, context));
            return view;
        }

        // The fragment a <fragment> tag names is made and put in the tag's place, in the activity.
        View BuildFragment(XElement e, Context context)
        {
            var frame = new FrameLayout(context) { Id = IdOf(e) };
            Type type = ViewType((string)e.Attribute(A + "name"));
            var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(type);
            ((AndroidX.Fragment.App.FragmentActivity)context).SupportFragmentManager.AddFromLayout(frame.Id, frame, fragment);
            return frame;
        }

        // Short names are android.widget, android.view or android.webkit; others are full names.
        Type ViewType(string tag)
        {
            if (!tag.Contains('.'))
                return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + tag)).FirstOrDefault(t => t != null);
            string java = tag.ToLowerInvariant();
            return viewTypes.Where(t => java == t.FullName.ToLowerInvariant() || java.EndsWith("." + t.FullName.ToLowerInvariant()))
                .OrderByDescending(t => t.FullName.Length).FirstOrDefault();
        }

        public override void InflateMenu(Context context, int menuId, IMenu menu) { InflateMenu(Name("Menu", menuId), menu); }

        void InflateMenu(string name, IMenu menu)
        {
            int order = 0;
            foreach (XElement item in Xml("menu", name).Descendants("item"))
                menu.Add(0, IdOf(item), order++, Value((string)item.Attribute(A + "title")));
        }

        public override string GetString(int resId) { return String(Name("String", resId) ?? throw new InvalidOperationException("no string " + resId)); }

        public override Animation LoadAnimation(Context context, int animId)
        {
            XElement e = Xml("anim", Name("Animation", animId));
            // A "p" or "%" suffix is dropped and the number is taken as absolute pixels, whereas
            // Android reads 50% as relative to the view and 50%p as relative to its parent.
            Func<string, float> f = a => float.Parse(((string)e.Attribute(A + a) ?? "0").TrimEnd('p', '%'), CultureInfo.InvariantCulture);
            // Only translate is built; any other animation kind becomes a plain Animation that
            // changes nothing.
            Animation animation = e.Name.LocalName == "translate" ? new TranslateAnimation(f("fromXDelta"), f("toXDelta"), f("fromYDelta"), f("toYDelta")) : new Animation();
            animation.Duration = (long)f("duration");
            return animation;
        }

        public override Stream OpenAsset(string fileName) { return File.OpenRead(Path.Combine(appDir, "Assets", fileName)); }

        public override Stream OpenDrawable(int drawableId)
        {
            string name = Name("Drawable", drawableId);
            return File.OpenRead(Directory.GetFiles(Path.Combine(appDir, "Resources", "drawable"), name + ".*").First());
        }

        public override string PackageName { get { return (string)manifest.Attribute("package"); } }

        public override PackageInfo GetPackageInfo(string packageName)
        {
            // Android throws PackageManager.NameNotFoundException here, not
            // InvalidOperationException.
            if (packageName != PackageName) throw new InvalidOperationException("package not installed: " + packageName);
            return new PackageInfo { VersionCode = VersionCode, VersionName = (string)manifest.Attribute(A + "versionName") };
        }

        // Only this app is installed on the phone.
        public override Intent GetLaunchIntentForPackage(string packageName)
        {
            return packageName == PackageName ? new Intent(Application.Context, phone.Launcher) : null;
        }

        /// <summary>
        /// Only the Android id has a value; every other secure setting gives null.
        /// </summary>
        public override string GetSecureSetting(string name) { return name == Android.Provider.Settings.Secure.AndroidId ? Kept("android_id", 8) : null; }

        // A value made once for this phone and kept in its data folder.
        string Kept(string name, int bytes)
        {
            string file = Path.Combine(dataDir, ".phone-" + name);
            lock (services)
            {
                if (!File.Exists(file)) File.WriteAllText(file, Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant());
                return File.ReadAllText(file);
            }
        }

        // ---- What a person sees and answers ----

        public override void Show(Dialog dialog) { OnMain(() => { phone.Dialogs.Remove(dialog); phone.Dialogs.Add(dialog); }); }
        public override void Dismiss(Dialog dialog) { OnMain(() => phone.Dialogs.Remove(dialog)); }
        public override void Show(Toast toast) { OnMain(() => phone.Toasts.Add(toast.Text)); }

        public override void Notify(int id, Notification notification)
        {
            OnMain(() =>
            {
                int i = phone.Notifications.FindIndex(n => n.Key == id);
                var entry = new KeyValuePair<int, Notification>(id, notification);
                if (i >= 0) phone.Notifications[i] = entry; else phone.Notifications.Add(entry);
            });
        }

        /// <summary>
        /// Every permission reads as granted, unlike Android, where a dangerous permission stays
        /// denied until the person grants it.
        /// </summary>
        public override Permission CheckSelfPermission(Context context, string permission) { return Permission.Granted; }

        public override void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // No dialog is shown: all requested permissions are answered as granted on the next
            // main-thread turn.
            main.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        /// <summary>
        /// Always false, as if the person had never refused a permission.
        /// </summary>
        public override bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { return false; }

        // The camera reads what the person shows it: the next `scan`, or null on `back`.
        public override Task<ZXing.Result> Scan()
        {
            if (nextScan != null)
            {
                string text = nextScan;
                nextScan = null;
                return Task.FromResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
            }
            scan = new TaskCompletionSource<ZXing.Result>();
            main.WaitingForPerson(true);
            return scan.Task;
        }

        public void Scanned(string text)
        {
            if (scan == null) { nextScan = text; return; }
            TaskCompletionSource<ZXing.Result> s = scan;
            scan = null;
            main.WaitingForPerson(false);
            s.SetResult(text == null ? null : new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
        }

        // ---- Google Play services ----

        public override string GetInstanceIdToken(Context context, string authorizedEntity, string scope)
        {
            SenderId = authorizedEntity;
            // The token is a random value kept in the data folder, not one issued by Google's
            // servers, and authorizedEntity and scope do not change it.
            return Kept("iid_token", 32);
        }

        // The instance id is reset: the next token asked for is a new one.
        public void NewInstanceIdToken() { lock (services) File.Delete(Path.Combine(dataDir, ".phone-iid_token")); }
    }
}
