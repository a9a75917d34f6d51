// Stands in for the phone a person holds: it installs the app on a data folder, starts its launcher
// activity, runs the activity stack as Android does (lifecycle, extras, results, back), and turns a
// person's commands (tap, type, pick, back, gps, push...) into the events the app listens to; after
// each command it pumps the main thread until the app is idle. `screen` prints what is shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Locations;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Navigation;
using Google.Android.Material.Tabs;

namespace Device
{
    public sealed class Phone : IDisposable
    {
        sealed class Record
        {
            public Activity Activity, Caller;
            public int RequestCode;
            public AndroidX.Fragment.App.Fragment Fragment;
            public IMenu Menu;
            public bool Resumed, Stopped, Translucent;
        }

        readonly MainThread main = new MainThread();
        readonly PhoneHost host;
        readonly List<Record> stack = new List<Record>();
        readonly string oldHome, oldDocuments;
        readonly CultureInfo oldCulture = CultureInfo.CurrentCulture;
        int toastMark, sentMark, crashMark;

        // Everything shown since the phone started: dialogs up now, toasts, notifications in the
        // shade, outside intents (dialer, browser...) the app sent.
        public List<Dialog> Dialogs { get; } = new List<Dialog>();
        public List<string> Toasts { get; } = new List<string>();
        public List<KeyValuePair<int, Notification>> Notifications { get; } = new List<KeyValuePair<int, Notification>>();
        public List<Intent> Sent { get; } = new List<Intent>();
        public List<Exception> Crashes { get { return main.Crashes; } }
        public MainThread MainThread { get { return main; } }
        public Type Launcher { get; }
        public string DataDir { get; }
        public Activity Current { get { return stack.LastOrDefault()?.Activity; } }
        public IEnumerable<Activity> Activities { get { return stack.Select(r => r.Activity); } }

        // The installed version code (the manifest's unless a test installs an older build).
        public int VersionCode { get { return host.VersionCode; } set { host.VersionCode = value; } }

        // A new data folder is a new install; the app's Personal folder is this folder (HOME, and
        // the documents folder .NET maps Personal to).
        public Phone(string dataDir, string locale = "es_MX")
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            oldHome = Environment.GetEnvironmentVariable("HOME");
            oldDocuments = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            SharedPreferences.Clear(Path.Combine(DataDir, "shared_prefs"));
            Context.ClearReceivers();
            Application.Instance = new Application();
            Java.Util.Locale.Default = new Java.Util.Locale(locale);
            Resources.System = new Resources();
            Resources.System.Configuration.Locale = Java.Util.Locale.Default;
            Resources.System.DisplayMetrics.WidthPixels = 1080;
            Resources.System.DisplayMetrics.HeightPixels = 1920;
            Resources.System.DisplayMetrics.Density = 3;
            CultureInfo culture = new CultureInfo(locale.Replace('_', '-'));
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            Assembly app = Assembly.Load("DormeVelDroid");
            host = new PhoneHost(this, main, app, DataDir);
            Android.Runtime.Host.Current = host;
            Launcher = host.Activities.Single(t => t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
            // The manifest's receivers, each with its intent filters.
            foreach (Type t in app.GetTypes().Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null))
                foreach (string action in t.GetCustomAttributes<IntentFilterAttribute>().SelectMany(f => f.Actions))
                    Application.Context.RegisterReceiver((BroadcastReceiver)Activator.CreateInstance(t), new IntentFilter(action), ReceiverFlags.NotExported);
            // Location is on, with a fix in Miraflores, Lima, until `gps` says otherwise.
            Locate(true, -12.1219, -77.0300);
        }

        void Locate(bool on, double? lat, double? lon)
        {
            foreach (string p in new[] { LocationManager.GpsProvider, LocationManager.NetworkProvider, LocationManager.PassiveProvider })
                if (host.Location.IsProviderEnabled(p) != on) host.Location.SetProviderEnabled(p, on);
            if (on && lat != null)
                foreach (string p in new[] { LocationManager.GpsProvider, LocationManager.NetworkProvider })
                    host.Location.SetLocation(new Location(p) { Latitude = lat.Value, Longitude = lon.Value });
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", oldDocuments);
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = oldCulture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            if (Android.Runtime.Host.Current == host) Android.Runtime.Host.Current = new Android.Runtime.Host();
        }

        // The person taps the app's icon.
        public string Launch() { return Run("start " + Launcher.Name); }

        // ---- The activity stack ----

        internal void Open(Context from, Intent intent, int requestCode, AndroidX.Fragment.App.Fragment fragment)
        {
            Type type = intent.Component.Type;
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                int i = stack.FindLastIndex(r => r.Activity.GetType() == type);
                while (i >= 0 && stack.Count > i) Destroy(stack[stack.Count - 1]);
            }
            Record below = stack.LastOrDefault();
            if (below != null) Pause(below);
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            // An activity whose attribute has no Label gets a null title here, so Screen prints
            // none for it unless a shown Toolbar has one. Android would fall back to the
            // application's label.
            activity.Title = attr.Label;
            var rec = new Record
            {
                Activity = activity, Caller = from as Activity ?? fragment?.Activity, RequestCode = requestCode, Fragment = fragment,
                Translucent = attr.Theme != null && attr.Theme.IndexOf("trans", StringComparison.OrdinalIgnoreCase) >= 0
            };
            stack.Add(rec);
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                // The options menu is built once, right after creation, and OnPrepareOptionsMenu
                // is never called. On Android the menu is prepared again each time it is shown,
                // and it is rebuilt after InvalidateOptionsMenu, so items the app hides or shows
                // later keep the state they had at creation here.
                rec.Menu = new Menu();
                activity.OnCreateOptionsMenu(rec.Menu);
                Resume(rec);
            }
            if (below != null && !rec.Translucent) Stop(below);
        }

        // Finish: the activity leaves; its caller gets the result and, if it was under it, resumes.
        internal void Close(Activity activity)
        {
            Record rec = stack.Find(r => r.Activity == activity);
            if (rec == null) return;
            bool top = rec == stack.Last();
            Pause(rec);
            stack.Remove(rec);
            if (rec.RequestCode >= 0 && stack.Any(r => r.Activity == rec.Caller))
            {
                // A result for a request that a fragment made goes straight to that fragment, and
                // the caller activity's own OnActivityResult is skipped. On Android the result
                // reaches the fragment through its host activity's OnActivityResult.
                if (rec.Fragment != null) rec.Fragment.OnActivityResult(rec.RequestCode, (int)activity.ResultCode, activity.ResultData);
                else rec.Caller.PerformActivityResult(rec.RequestCode, activity.ResultCode, activity.ResultData);
            }
            if (top && stack.Count > 0) Resume(stack.Last());
            if (!rec.Stopped) activity.PerformStop();
            End(rec);
        }

        void Destroy(Record rec)
        {
            Stop(rec);
            stack.Remove(rec);
            End(rec);
        }

        void End(Record rec)
        {
            rec.Activity.PerformDestroy();
            Dialogs.RemoveAll(d => d.Context == rec.Activity);
        }

        void Resume(Record rec)
        {
            if (rec.Resumed) return;
            if (rec.Stopped) rec.Activity.PerformRestart();
            rec.Stopped = false;
            rec.Activity.PerformResume();
            rec.Resumed = true;
            if (rec.Activity is AndroidX.Fragment.App.FragmentActivity fa)
                foreach (var f in fa.SupportFragmentManager.Fragments.Where(f => f.View != null)) f.OnResume();
        }

        /// <summary>
        /// Pause and Stop reach only the activity. Resume gives fragments that have a view
        /// OnResume, but no fragment ever gets OnPause or OnStop here. On Android each fragment is
        /// paused and stopped along with its activity.
        /// </summary>
        void Pause(Record rec)
        {
            if (!rec.Resumed) return;
            rec.Activity.PerformPause();
            rec.Resumed = false;
        }

        void Stop(Record rec)
        {
            Pause(rec);
            if (rec.Stopped) return;
            rec.Activity.PerformStop();
            rec.Stopped = true;
        }

        // ---- Commands ----

        sealed class CommandError : Exception { public CommandError(string message) : base(message) { } }

        // One command, as a person gives it; the answer is `ok` (with what it caused), an error,
        // or the screen.
        public string Run(string line)
        {
            List<string> w = Words(line);
            if (w.Count == 0) return "";
            string cmd = w[0];
            if (cmd == "screen")
            {
                main.Pump();
                string shown = null;
                main.Pump(() => shown = Screen());
                return shown;
            }
            if (cmd == "quit") return "bye";
            toastMark = Toasts.Count;
            sentMark = Sent.Count;
            crashMark = Crashes.Count;
            string error = null;
            int wait = cmd == "wait" && w.Count > 1 && int.TryParse(w[1], out int ms) ? ms : 0;
            main.Pump(() =>
            {
                try { Do(cmd, w, line); }
                catch (Exception e) when (e is CommandError || e is FormatException) { error = e.Message; }
            }, wait);
            if (error != null) return "error: " + error;
            var answer = new StringBuilder("ok");
            Events(answer, "\n");
            return answer.ToString();
        }

        static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
                else { word.Append(c); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        string Arg(List<string> w, int i) { return i < w.Count ? w[i] : throw new CommandError("missing argument for " + w[0]); }

        int Number(List<string> w, int i) { return int.TryParse(Arg(w, i), out int n) ? n : throw new CommandError(w[i] + " is not a number"); }

        void Do(string cmd, List<string> w, string line)
        {
            switch (cmd)
            {
                case "tap":
                {
                    View v = Find(Arg(w, 1));
                    if (!v.Enabled) throw new CommandError(w[1] + " is disabled");
                    // A touch on a text field focuses it before the click, as on a phone.
                    if (v is EditText) v.RequestFocus();
                    v.PerformClick();
                    break;
                }
                case "type":
                {
                    View v = Find(Arg(w, 1));
                    string text = w.Count > 2 ? string.Join(" ", w.Skip(2)) : "";
                    if (v is DatePicker dp) dp.DateTime = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    else if (v is TimePicker tp)
                    {
                        DateTime t = DateTime.ParseExact(text, "HH:mm", CultureInfo.InvariantCulture);
                        tp.Hour = t.Hour;
                        tp.Minute = t.Minute;
                    }
                    else if (v is EditText tv) { tv.RequestFocus(); tv.Text = text; }
                    else throw new CommandError(w[1] + " takes no text");
                    break;
                }
                case "pick": Pick(Find(Arg(w, 1)), Number(w, 2)); break;
                case "check":
                {
                    var cb = Find(Arg(w, 1)) as CompoundButton ?? throw new CommandError(w[1] + " is not a check box or switch");
                    bool on = Arg(w, 2) == "on";
                    if (cb.Checked != on) cb.PerformClick();
                    if (on && cb is RadioButton && cb.Parent is RadioGroup g)
                        for (int i = 0; i < g.ChildCount; i++) if (g.GetChildAt(i) is RadioButton r && r != cb) r.Checked = false;
                    break;
                }
                case "menu":
                {
                    Record top = Top();
                    IMenuItem item = Arg(w, 1) == "home" ? new Menu().Add(0, Android.Resource.Id.Home, 0, "home")
                        : top.Menu?.FindItem(Id(w[1]));
                    if (item == null || !item.IsVisible) throw new CommandError("no menu item " + w[1]);
                    top.Activity.OnOptionsItemSelected(item);
                    break;
                }
                case "drawer":
                {
                    var nav = Shown(Top().Activity.ContentView).OfType<NavigationView>().FirstOrDefault() ?? throw new CommandError("no drawer here");
                    IMenuItem item = nav.Menu.FindItem(Id(Arg(w, 1))) ?? throw new CommandError("no drawer item " + w[1]);
                    nav.PerformItemSelected(item);
                    break;
                }
                case "tab":
                {
                    var tabs = Shown(Top().Activity.ContentView).OfType<TabLayout>().FirstOrDefault() ?? throw new CommandError("no tabs here");
                    (tabs.GetTabAt(Number(w, 1)) ?? throw new CommandError("no tab " + w[1])).Select();
                    break;
                }
                case "swipe":
                    (Find(Arg(w, 1)) as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout ?? throw new CommandError(w[1] + " does not refresh")).PerformRefresh();
                    break;
                case "map":
                {
                    View v = Find(Arg(w, 1));
                    MapView mv = Shown(v).OfType<MapView>().FirstOrDefault() ?? throw new CommandError("no map in " + w[1]);
                    mv.Map.MoveCamera(CameraUpdateFactory.NewLatLng(new Android.Gms.Maps.Model.LatLng(
                        double.Parse(Arg(w, 2), CultureInfo.InvariantCulture), double.Parse(Arg(w, 3), CultureInfo.InvariantCulture))));
                    break;
                }
                case "back": Back(); break;
                case "dialog":
                {
                    var d = ShownDialogs().LastOrDefault() as Android.App.AlertDialog ?? throw new CommandError("no dialog");
                    Button b = d.GetButton((int)(Arg(w, 1) == "positive" ? DialogButtonType.Positive : DialogButtonType.Negative));
                    if (b == null || b.Visibility != ViewStates.Visible) throw new CommandError("the dialog has no " + w[1] + " button");
                    b.PerformClick();
                    break;
                }
                case "gps":
                    if (Arg(w, 1) == "off" || w[1] == "on")
                    {
                        Locate(w[1] == "on", null, null);
                        Application.Context.SendBroadcast(new Intent(LocationManager.ProvidersChangedAction));
                    }
                    else Locate(true, double.Parse(w[1], CultureInfo.InvariantCulture), double.Parse(Arg(w, 2), CultureInfo.InvariantCulture));
                    break;
                case "push":
                {
                    var data = new Android.OS.Bundle();
                    foreach (var kv in Pairs(w, 1)) data.PutString(kv.Key, kv.Value);
                    Type type = host.ServiceTypes.FirstOrDefault(t => typeof(Android.Gms.Gcm.GcmListenerService).IsAssignableFrom(t)) ?? throw new CommandError("the app has no push listener");
                    var service = (Android.Gms.Gcm.GcmListenerService)host.GetService(type);
                    main.RunInBackground(() => service.OnMessageReceived(host.SenderId ?? "", data));
                    break;
                }
                case "token":
                {
                    Type type = host.ServiceTypes.FirstOrDefault(t => typeof(Android.Gms.Iid.InstanceIDListenerService).IsAssignableFrom(t)) ?? throw new CommandError("the app has no token listener");
                    host.NewInstanceIdToken();
                    var service = (Android.Gms.Iid.InstanceIDListenerService)host.GetService(type);
                    main.RunInBackground(service.OnTokenRefresh);
                    break;
                }
                case "notification":
                {
                    int n = Number(w, 1);
                    if (n < 0 || n >= Notifications.Count) throw new CommandError("no notification " + n);
                    Notification note = Notifications[n].Value;
                    if (note.AutoCancel) Notifications.RemoveAt(n);
                    if (note.ContentIntent != null) host.StartActivity(note.ContentIntent.Context, new Intent(note.ContentIntent.Intent), -1, null);
                    break;
                }
                case "scan": host.Scanned(line.Trim().Substring(4).Trim()); break;
                case "start":
                {
                    string name = Arg(w, 1);
                    Type type = host.Activities.FirstOrDefault(t => t.Name == name || t.FullName == name) ?? throw new CommandError("no activity " + name);
                    var intent = new Intent(Application.Context, type);
                    intent.AddFlags(ActivityFlags.NewTask);
                    foreach (var kv in Pairs(w, 2))
                    {
                        if (kv.Key.EndsWith(":int")) intent.PutExtra(kv.Key.Substring(0, kv.Key.Length - 4), int.Parse(kv.Value, CultureInfo.InvariantCulture));
                        else intent.PutExtra(kv.Key, kv.Value);
                    }
                    host.StartActivity(Application.Context, intent, -1, null);
                    break;
                }
                case "wait": Number(w, 1); break;
                default: throw new CommandError("unknown command " + cmd);
            }
        }

        IEnumerable<KeyValuePair<string, string>> Pairs(List<string> w, int from)
        {
            foreach (string p in w.Skip(from))
            {
                int eq = p.IndexOf('=');
                if (eq <= 0) throw new CommandError("expected key=value, got " + p);
                yield return new KeyValuePair<string, string>(p.Substring(0, eq), p.Substring(eq + 1));
            }
        }

        Record Top() { return stack.LastOrDefault() ?? throw new CommandError("no activity is shown"); }

        int Id(string name)
        {
            try { return host.Id("Id", name); }
            catch (InvalidOperationException) { throw new CommandError("the app has no id " + name); }
        }

        void Pick(View v, int n)
        {
            switch (v)
            {
                case AbsSpinner s:
                    if (s.Adapter == null || n < 0 || n >= s.Adapter.Count) throw new CommandError("no item " + n);
                    s.SetSelection(n);
                    break;
                case ListView l:
                    if (l.Adapter == null || n < 0 || n >= l.Adapter.Count) throw new CommandError("no item " + n);
                    l.SetItemChecked(n, true);
                    l.PerformItemClick(l.GetChildAt(n), n, l.Adapter.GetItemId(n));
                    break;
                case AutoCompleteTextView a:
                    if (a.Adapter == null || n < 0 || n >= a.Adapter.Count) throw new CommandError("no suggestion " + n);
                    a.Text = Texts(a.Adapter.GetView(n, null, null));
                    a.PerformCompletion(n);
                    break;
                default: throw new CommandError("nothing to pick in " + host.Name("Id", v.Id));
            }
        }

        // Back closes a dialog that may be closed, the scanner, an open drawer, or goes to the
        // activity: its key, then OnBackPressed.
        void Back()
        {
            Dialog d = ShownDialogs().LastOrDefault();
            if (d != null)
            {
                // A cancelable dialog is only dismissed here, and a dialog that is not cancelable
                // stays up. On Android, Back cancels a cancelable dialog, which runs its cancel
                // listener before it is dismissed.
                if (d.Cancelable) d.Dismiss();
                return;
            }
            if (host.Scanning) { host.Scanned(null); return; }
            Activity a = Top().Activity;
            var drawer = Shown(a.ContentView).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault();
            if (drawer != null && drawer.IsOpen) { drawer.CloseDrawers(); return; }
            // What OnKeyDown returns is not looked at, and OnBackPressed follows whenever the
            // activity is not finishing. On Android, OnBackPressed comes from the base key
            // handling. An override that takes the Back key down without calling the base keeps
            // OnBackPressed from running.
            a.OnKeyDown(Keycode.Back, new KeyEvent(Keycode.Back));
            if (!a.IsFinishing) a.OnBackPressed();
        }

        IEnumerable<Dialog> ShownDialogs() { return Dialogs.Where(d => d.Context == Current || !(d.Context is Activity)); }

        // The view a person can see with this id: in the top dialog, else in the activity.
        View Find(string id)
        {
            int n = Id(id);
            Dialog d = ShownDialogs().LastOrDefault();
            View root = d != null ? d.Content : Top().Activity.ContentView;
            View v = Shown(root).FirstOrDefault(x => x.Id == n);
            if (v != null) return v;
            throw new CommandError(root?.FindViewById(n) != null ? id + " is not shown" : "no view " + id + (d != null ? " in the dialog" : ""));
        }

        // The views a person sees, in order: hidden or off-screen branches, pages other than the
        // pager's current one and a drawer's own views are left out; list rows are laid out.
        IEnumerable<View> Shown(View v)
        {
            if (v == null || v.Visibility != ViewStates.Visible || v.TranslationY >= Resources.System.DisplayMetrics.HeightPixels) yield break;
            yield return v;
            if (v is ListView list) LayOut(list);
            IEnumerable<View> children;
            if (v is ViewPager pager) children = new[] { PageView(pager) };
            else if (v is NavigationView || !(v is ViewGroup g)) children = Enumerable.Empty<View>();
            else children = Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt).ToList();
            foreach (View c in children)
                foreach (View s in Shown(c)) yield return s;
        }

        static View PageView(ViewPager pager)
        {
            Java.Lang.Object o = pager.CurrentObject;
            return o is AndroidX.Fragment.App.Fragment f ? f.View : o as View;
        }

        // A list shows one row per item, from its adapter.
        static void LayOut(ListView list)
        {
            // Every row of the adapter is made into a child view, each time Shown walks the list,
            // not just the rows that fit on screen as Android's ListView lays them out. Android's
            // ListView also throws on RemoveAllViews and AddView, which this code calls.
            list.RemoveAllViews();
            for (int i = 0; list.Adapter != null && i < list.Adapter.Count; i++)
            {
                View row = list.Adapter.GetView(i, null, list);
                row.Parent?.RemoveView(row);
                list.AddView(row);
            }
        }

        // ---- What the screen shows ----

        string Screen()
        {
            var s = new StringBuilder();
            Record top = stack.LastOrDefault();
            if (top == null) s.Append("home screen (no activity)");
            else
            {
                Activity a = top.Activity;
                string title = Shown(a.ContentView).OfType<Toolbar>().Select(t => t.Title).FirstOrDefault(t => t != null) ?? a.Title;
                s.Append(a.GetType().Name).Append(title != null ? " \"" + title + "\"" : "");
                if (stack.Count > 1) s.Append("  (over ").Append(string.Join(" > ", stack.Take(stack.Count - 1).Select(r => r.Activity.GetType().Name))).Append(')');
                var items = new List<string>();
                for (int i = 0; top.Menu != null && i < top.Menu.Size(); i++)
                    if (top.Menu.GetItem(i).IsVisible) items.Add(host.Name("Id", top.Menu.GetItem(i).ItemId) + " \"" + top.Menu.GetItem(i).Title + "\"");
                if (a is AndroidX.AppCompat.App.AppCompatActivity ac && ac.SupportActionBar?.DisplayHomeAsUpEnabled == true) items.Add("home");
                if (items.Count > 0) s.Append("\n  menu: ").Append(string.Join(", ", items));
                Views(s, a.ContentView, "  ");
            }
            foreach (Dialog d in ShownDialogs())
            {
                s.Append("\n  dialog");
                if (d is Android.App.AlertDialog ad)
                {
                    if (ad.Title != null) s.Append(" \"").Append(ad.Title).Append("\":");
                    if (!string.IsNullOrEmpty(ad.Message)) s.Append(" \"").Append(ad.Message).Append('"');
                    foreach (var which in new[] { DialogButtonType.Positive, DialogButtonType.Negative })
                    {
                        Button b = ad.GetButton((int)which);
                        if (b.Visibility == ViewStates.Visible) s.Append(" [").Append(which.ToString().ToLowerInvariant()).Append(" \"").Append(b.Text).Append("\"]");
                    }
                }
                Views(s, d.Content, "    ", d is Android.App.AlertDialog ? new[] { Android.Resource.Id.Message, Android.Resource.Id.Button1, Android.Resource.Id.Button2 } : new int[0]);
            }
            if (host.Scanning) s.Append("\n  scanner: waiting for a code");
            Events(s, "\n  ");
            for (int i = 0; i < Notifications.Count; i++)
                s.Append("\n  notification ").Append(i).Append(": \"").Append(Notifications[i].Value.Title).Append("\" \"").Append(Notifications[i].Value.Text).Append('"');
            return s.ToString();
        }

        // What the last command caused: toasts, intents sent outside the app, crashes.
        void Events(StringBuilder s, string lead)
        {
            foreach (string t in Toasts.Skip(toastMark)) s.Append(lead).Append("toast \"").Append(t).Append('"');
            foreach (Intent i in Sent.Skip(sentMark)) s.Append(lead).Append("sent ").Append(Describe(i));
            foreach (Exception e in Crashes.Skip(crashMark)) s.Append(lead).Append("crash ").Append(e.GetType().Name).Append(": ").Append(e.Message);
        }

        static string Describe(Intent i)
        {
            string d = (i.Action ?? "").Replace("android.intent.action.", "") + (i.Data != null ? " " + i.Data : "");
            foreach (var e in i.ExtrasMap) d += " " + e.Key.Replace("android.intent.extra.", "") + "=" + (e.Value is Intent inner ? "(" + Describe(inner) + ")" : e.Value);
            return d;
        }

        void Views(StringBuilder s, View root, string lead, int[] skip = null)
        {
            var loose = new List<string>();
            ViewGroup looseParent = null;
            foreach (View v in Shown(root))
            {
                if ((skip != null && skip.Contains(v.Id)) || Ancestors(v).Any(p => p is ListView)) continue;
                string line = Line(v);
                if (line == null) continue;
                if (v.Id == 0 && v is TextView && !(v is EditText))
                {
                    if (looseParent != v.Parent && loose.Count > 0) { s.Append('\n').Append(lead).Append(string.Join(" ", loose)); loose.Clear(); }
                    looseParent = v.Parent;
                    loose.Add(line);
                    continue;
                }
                if (loose.Count > 0) { s.Append('\n').Append(lead).Append(string.Join(" ", loose)); loose.Clear(); }
                s.Append('\n').Append(lead).Append(line);
            }
            if (loose.Count > 0) s.Append('\n').Append(lead).Append(string.Join(" ", loose));
        }

        string NameOf(View v) { return v == null ? null : host.Name("Id", v.Id); }

        static IEnumerable<View> Ancestors(View v) { for (View p = v.Parent; p != null; p = p.Parent) yield return p; }

        static readonly Type[] Containers = { typeof(LinearLayout), typeof(RelativeLayout), typeof(FrameLayout), typeof(ScrollView), typeof(HorizontalScrollView),
            typeof(RadioGroup), typeof(ViewGroup), typeof(AndroidX.DrawerLayout.Widget.DrawerLayout), typeof(AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout) };

        // One line per view a person can read or act on; plain containers have none.
        string Line(View v)
        {
            string id = host.Name("Id", v.Id), type = v.GetType().Name;
            string head = (id ?? "") + (id != null ? " " : "") + type;
            string off = v.Enabled ? "" : " disabled";
            switch (v)
            {
                case MapView mv: return (id ?? NameOf(v.Parent) ?? "") + " Map" + Map(mv.Map);
                case CompoundButton cb: return head + Quote(cb.Text) + (cb.Checked ? " on" : " off") + off;
                case TextView tv:
                    if (id == null && string.IsNullOrEmpty(tv.Text)) return null;
                    if (id == null && !(v is EditText)) return Quote(tv.Text).Trim();
                    return head + Quote(tv.Text) + (string.IsNullOrEmpty(tv.Text) && tv.Hint != null ? " hint" + Quote(tv.Hint) : "") + off;
                case AbsSpinner sp: return head + " [" + Items(sp.Adapter, sp.SelectedItemPosition, sp) + "]" + off;
                case ListView lv: return head + " [" + Items(lv.Adapter, -1, lv) + "]";
                case WebView wv: return head + " " + (wv.Url ?? "(blank)");
                case Toolbar _: return null;
                case TabLayout tl:
                    return head + string.Concat(Enumerable.Range(0, tl.TabCount).Select(i => " " + i + (i == tl.SelectedTabPosition ? "*" : "")
                        + (string.IsNullOrWhiteSpace(tl.GetTabAt(i).Text) ? "" : Quote(tl.GetTabAt(i).Text))));
                case ViewPager vp:
                    return head + " page " + vp.CurrentItem + (vp.Adapter != null ? " of " + vp.Adapter.Count : "") + (vp.CurrentObject != null ? " " + vp.CurrentObject.GetType().Name : "");
                case DatePicker dp: return head + " " + dp.DateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case TimePicker tp: return head + " " + tp.Hour.ToString("00") + ":" + tp.Minute.ToString("00");
                case NavigationView nav:
                    var items = new List<string>();
                    for (int i = 0; i < nav.Menu.Size(); i++)
                        if (nav.Menu.GetItem(i).IsVisible) items.Add(host.Name("Id", nav.Menu.GetItem(i).ItemId) + Quote(nav.Menu.GetItem(i).Title));
                    return "drawer: " + string.Join(", ", items);
                default:
                    return id == null || Containers.Contains(v.GetType()) ? null : head + off;
            }
        }

        static string Quote(string text) { return text == null ? "" : " \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\""; }

        static string Items(IAdapter adapter, int selected, ViewGroup parent)
        {
            var items = new List<string>();
            for (int i = 0; adapter != null && i < adapter.Count; i++)
                items.Add(i + (i == selected ? "*" : "") + Quote(Texts(adapter.GetView(i, null, parent))));
            return string.Join(",", items);
        }

        // A row's texts, joined.
        static string Texts(View row)
        {
            if (row is TextView t) return t.Text;
            var texts = new List<string>();
            if (row is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    if (g.GetChildAt(i).Visibility == ViewStates.Visible && Texts(g.GetChildAt(i)) is string x && x.Length > 0) texts.Add(x);
            return string.Join(" · ", texts);
        }

        static string Map(GoogleMap map)
        {
            Func<double, string> f = d => d.ToString("0.#####", CultureInfo.InvariantCulture);
            var s = new StringBuilder(" camera (" + f(map.CameraPosition.Target.Latitude) + ", " + f(map.CameraPosition.Target.Longitude) + ") zoom " + f(map.CameraPosition.Zoom));
            foreach (var m in map.Markers.Where(m => m.Visible))
                s.Append("; marker").Append(Quote(m.Title)).Append(" (").Append(f(m.Position.Latitude)).Append(", ").Append(f(m.Position.Longitude)).Append(')');
            return s.ToString();
        }
    }
}
