// Stands in for the smaller namespaces of Mono.Android the app uses: Android (Manifest, Resource),
// Android.Runtime, Android.OS, Android.Util, Android.Preferences, Android.Provider, Android.Text.
using System;
using System.Collections.Generic;
using System.Net;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    // The platform's own resources the app names.
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 0x0102000b;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
            public const int Home = 0x0102002c;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleListItemSingleChoice = 0x0109000f;
        }
    }
}

namespace Android.Runtime
{
    public static class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] val)
        {
            return Array.ConvertAll(val, s => (Java.Lang.ICharSequence)new Java.Lang.String(s));
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    // Names the app's Resource class, whose nested classes hold the ids of its resources.
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, LollipopMr1 = 22, M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            // The platform level this stand-in behaves as: runtime permissions, as from M.
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.M;
        }
    }

    public interface IBinder { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void PutString(string key, string value) { values[key] = value; }
        public string GetString(string key) { return values.TryGetValue(key, out object v) ? v as string : null; }
        public void PutInt(string key, int value) { values[key] = value; }
        public int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
    }

    // Posts nothing of its own, so there is nothing to remove.
    public class Handler : Java.Lang.Object
    {
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1 }

    public class PowerManager : Java.Lang.Object
    {
        static readonly PowerManager instance = new PowerManager();
        public static PowerManager FromContext(Context context) { return instance; }
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) { return new WakeLock(); }

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            /// <summary>
            /// The lock here is held or not held in this stub, unlike Android's wake lock, which
            /// counts references by default: after two Acquire calls, one Release leaves it held.
            /// </summary>
            public void Acquire() { IsHeld = true; }
            public void Release() { IsHeld = false; }
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }

    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            string line = "D/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    public static class Patterns
    {
        public static Java.Util.Regex.Pattern EmailAddress { get; } = new Java.Util.Regex.Pattern(
            @"[a-zA-Z0-9+._%\-]{1,256}@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{0,25})+");
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Sp values are scaled by Density in this stub, unlike Android, which uses the scaled
            // density that follows the user's font size.
            return unit == ComplexUnitType.Px ? value : value * metrics.Density;
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) { return Host.Current.GetSecureSetting(name); }
        }
    }
}

namespace Android.Text
{
    public static class Html
    {
        // The text of the markup: tags dropped, entities decoded.
        public static Java.Lang.ICharSequence FromHtml(string source)
        {
            // All tags are dropped here, so a br tag gives no line break and no styling is kept.
            // Android's Html.fromHtml turns br into a newline and keeps formatting as spans.
            return new Java.Lang.String(WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(source, "<[^>]*>", "")));
        }
    }

    public enum SpanTypes { ExclusiveExclusive = 33 }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        public SpannableString(string source) { text = source; }
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() { return text; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Style
{
    public enum SpanAlign { Bottom = 0, Baseline = 1 }

    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Drawable drawable, SpanAlign verticalAlignment) { }
    }
}

// Namespaces the app imports and takes no type from.
namespace Android.Database.Sqlite { internal static class NamespaceAnchor { } }
namespace Android.Gestures { internal static class NamespaceAnchor { } }
namespace Android.Hardware.Fingerprints { internal static class NamespaceAnchor { } }
namespace Android.Media { internal static class NamespaceAnchor { } }
namespace Android.Net.Wifi { internal static class NamespaceAnchor { } }
namespace Android.Renderscripts { internal static class NamespaceAnchor { } }
namespace Android.Telephony { internal static class NamespaceAnchor { } }
