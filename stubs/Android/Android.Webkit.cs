// Stands in for Android.Webkit of Mono.Android: a web view keeps the page it was asked to load,
// its settings and clients; the device shows the page.
using System;
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public enum CacheModes { Default = -1, NoCache = 2 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
    }

    public class WebViewClient : Java.Lang.Object { }

    public class WebSettings : Java.Lang.Object
    {
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool LoadsImagesAutomatically { get; set; } = true;
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public string Url { get; private set; }
        public bool IsDestroyed { get; private set; }
        public virtual WebSettings Settings { get; } = new WebSettings();
        public WebChromeClient ChromeClient { get; private set; }
        public WebViewClient Client { get; private set; }

        // The page loads as soon as the main thread gets to it: the chrome client hears 100%.
        public virtual void LoadUrl(string url) { Url = url; Android.Runtime.Host.Current.Post(() => ChromeClient?.OnProgressChanged(this, 100)); }
        public virtual void SetWebChromeClient(WebChromeClient client) { ChromeClient = client; }
        public virtual void SetWebViewClient(WebViewClient client) { Client = client; }
        public virtual void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { }
        public virtual void Destroy() { IsDestroyed = true; }
    }
}
