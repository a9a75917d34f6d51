// Stands in for Android.Content, Android.Content.PM and Android.Content.Res of Mono.Android:
// contexts, intents and their extras, broadcasts, shared preferences, packages, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        // Receivers registered at run time (and by the device for the manifest's), with their filters.
        static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        // A new device run starts with no receivers.
        public static void ClearReceivers() { lock (receivers) receivers.Clear(); }

        public virtual void StartActivity(Intent intent) { Host.Current.StartActivity(this, intent, -1, null); }
        public virtual ComponentName StartService(Intent service) { return Host.Current.StartService(this, service); }
        public virtual Java.Lang.Object GetSystemService(string name) { return Host.Current.GetSystemService(this, name); }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return SharedPreferences.Get(name); }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) { return Register(receiver, filter); }
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) { return Register(receiver, filter); }

        // No sticky broadcasts are kept, so there is no last intent to return.
        Intent Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.Key == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        // Each receiver whose filter has the intent's action gets it on the main thread.
        public virtual void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Only the action is matched here, and the flags given at registration are ignored.
            // Android's filters also check the intent's categories and data.
            lock (receivers) targets = receivers.Where(r => r.Value.MatchAction(intent.Action)).Select(r => r.Key).ToList();
            foreach (BroadcastReceiver receiver in targets)
                Host.Current.Post(() => receiver.OnReceive(this, intent));
        }

        public virtual AssetManager Assets { get; } = new AssetManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual Context ApplicationContext { get { return Application.Context; } }
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual Resources Resources { get { return Resources.System; } }
        public virtual string PackageName { get { return Host.Current.PackageName; } }
    }

    public class ContentResolver : Java.Lang.Object { }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context packageContext, Type type) { Type = type; }
        public Type Type { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantWriteUriPermission = 0x2,
        NoAnimation = 0x10000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    [Flags]
    public enum ReceiverFlags { Exported = 0x2, NotExported = 0x4 }

    public enum DialogButtonType { Negative = -2, Positive = -1 }

    public enum FileCreationMode { Private = 0 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter(string action) { actions.Add(action); }
        public bool MatchAction(string action) { return action != null && actions.Contains(action); }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Flags = o.Flags;
            Component = o.Component;
            foreach (var e in o.extras) extras[e.Key] = e.Value;
        }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public virtual string Action { get; set; }
        public virtual Android.Net.Uri Data { get; set; }
        public virtual ActivityFlags Flags { get; set; }
        public virtual ComponentName Component { get; set; }
        public IReadOnlyDictionary<string, object> ExtrasMap { get { return extras; } }

        public virtual Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public virtual Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public virtual Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public virtual Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public virtual int GetIntExtra(string name, int defaultValue)
        {
            return extras.TryGetValue(name, out object v) && v is int i ? i : defaultValue;
        }

        public virtual string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out object v) ? v as string : null;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            Intent chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
        void Apply();
    }

    // Preferences, one set per name, kept in the install's shared_prefs folder as Android keeps
    // them, so a later run on the same install finds them; an editor's changes land on Commit or Apply.
    public sealed class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> byName = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string folder;
        string file;

        // A new device run reads them again from its install's folder.
        public static void Clear(string folder) { lock (byName) { byName.Clear(); SharedPreferences.folder = folder; } }

        public static SharedPreferences Get(string name)
        {
            lock (byName)
            {
                if (!byName.TryGetValue(name, out SharedPreferences p))
                {
                    // With no folder set by Clear, preferences stay in memory only here and are
                    // gone in the next run; Android always backs them with a file.
                    byName[name] = p = new SharedPreferences { file = folder == null ? null : Path.Combine(folder, name + ".json") };
                    if (p.file != null && File.Exists(p.file))
                        foreach (var v in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(p.file)))
                            p.values[v.Key] = v.Value.ValueKind == JsonValueKind.Number ? v.Value.GetInt32() : v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString() : (object)v.Value.GetBoolean();
                }
                return p;
            }
        }

        T Read<T>(string key, T defValue)
        {
            // A key holding another type gives the default here; Android's getters throw
            // ClassCastException in that case.
            lock (values) return values.TryGetValue(key, out object v) && v is T t ? t : defValue;
        }

        public bool GetBoolean(string key, bool defValue) { return Read(key, defValue); }
        public int GetInt(string key, int defValue) { return Read(key, defValue); }
        public string GetString(string key, string defValue) { return Read(key, defValue); }
        public ISharedPreferencesEditor Edit() { return new Editor(this); }

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            public bool Commit()
            {
                lock (prefs.values)
                {
                    foreach (var c in changes)
                    {
                        if (c.Value == null) prefs.values.Remove(c.Key);
                        else prefs.values[c.Key] = c.Value;
                    }
                    if (prefs.file != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                        File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values));
                    }
                }
                // Always true here, because a failed write throws instead; Android's commit
                // returns false when writing fails.
                return true;
            }

            /// <summary>
            /// Writes the file before returning here. Android's apply updates the values in memory
            /// at once and writes to disk in the background.
            /// </summary>
            public void Apply() { Commit(); }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public virtual Intent GetLaunchIntentForPackage(string packageName) { return Host.Current.GetLaunchIntentForPackage(packageName); }
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) { return Host.Current.GetPackageInfo(packageName); }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) { return Host.Current.OpenAsset(fileName); }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
    }

    public class Resources : Java.Lang.Object
    {
        // The device's resources; the device sets their metrics and locale.
        public static Resources System { get; set; } = new Resources();

        public virtual Configuration Configuration { get; } = new Configuration();
        public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public virtual string GetString(int id) { return Host.Current.GetString(id); }
        /// <summary>
        /// Any id gives a new Drawable here; Android throws Resources.NotFoundException for an id
        /// with no drawable.
        /// </summary>
        public virtual Drawable GetDrawable(int id) { return new Drawable(id); }
    }
}
