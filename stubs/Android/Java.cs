// Stands in for the Java.* namespaces of Mono.Android that the app uses (Java.Lang, Java.Util,
// Java.Util.Regex, Java.Interop; the others only for the app's using lines).
using System;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public interface ICharSequence { }

    public class SecurityException : Exception { }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() { return value; }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string name;
        public Locale(string language) { name = language; }

        // The process's culture until the app sets another.
        public static Locale Default { get; set; } = new Locale(System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_'));

        public override string ToString() { return name; }
    }
}

namespace Java.Util.Regex
{
    public class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;
        internal Pattern(string pattern) { regex = new System.Text.RegularExpressions.Regex("^(?:" + pattern + ")$"); }
        public Matcher Matcher(string input) { return new Matcher(regex, input); }
    }

    public class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;
        readonly string input;
        internal Matcher(System.Text.RegularExpressions.Regex regex, string input) { this.regex = regex; this.input = input; }
        // The whole input must match.
        public bool Matches() { return input != null && regex.IsMatch(input); }
    }
}

// Namespaces the app imports and takes no type from.
namespace Java.IO { internal static class NamespaceAnchor { } }
namespace Java.Net { internal static class NamespaceAnchor { } }
namespace Java.Security { internal static class NamespaceAnchor { } }
namespace Java.Util.Logging { internal static class NamespaceAnchor { } }
