/*
 * Shows a web guide in a WebView and gives the page a JavaScript bridge named "Android" whose
 * salirVentana method closes this activity. The spinner and content container follow the same
 * pattern as the other web screens, revealing the page at 100 percent progress. This activity does
 * not set up a toolbar, though it still finishes on the Home item.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Interop;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Graphics;

namespace DormeVel.Droid.Controllers
{

     [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Qualiguia : AppCompatActivity
    {
        private WebView webView;
        private ProgressBar progressBar;
        private RelativeLayout relativeContent;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
            webView.Destroy();
        }
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // Title is set after base.OnCreate here, unlike the chat screen.
            Title = ResX.RecursosApp.Chat;
            SetContentView(Resource.Layout.QualiGuia);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLogin);
            progressBar.IndeterminateDrawable
                .SetColorFilter(Color.ParseColor("#B559AA"),
                PorterDuff.Mode.Multiply);
            relativeContent = FindViewById<RelativeLayout>(Resource.Id.contenidoConfigBuscador);

            webView = (WebView)this.FindViewById(Resource.Id.webViewLogin);
            // Hidden until the chrome client reports full progress.
            relativeContent.Visibility = ViewStates.Invisible;
            webView.SetWebChromeClient(new myWebClient(progressBar, relativeContent));
            webView.SetWebViewClient(new WebViewClient());
            WebSettings webSettings = webView.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.LoadsImagesAutomatically = true;
            webSettings.CacheMode = CacheModes.NoCache;
            webSettings.LoadWithOverviewMode = true;
            webSettings.DomStorageEnabled = true;
            MyJSInterface jsInterface = new MyJSInterface(this);
            // Page scripts reach the bridge as window.Android; only methods marked
            // JavascriptInterface can be called from JavaScript.
            webView.AddJavascriptInterface(jsInterface, "Android");
            webView.LoadUrl("https://courses.example/qguia-android/#/");

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public class myWebClient : WebChromeClient
        {
            private readonly ProgressBar progressBar;
            private readonly Android.Widget.RelativeLayout relativeContent;
            public myWebClient(ProgressBar progressBar, Android.Widget.RelativeLayout relativeContent)
            {
                this.progressBar = progressBar;
                this.relativeContent = relativeContent;
            }
            
            /// <summary>
            /// Any progress below 100 shows the spinner; at 100 the spinner hides and the container
            /// becomes visible.
            /// </summary>
            public override async void OnProgressChanged(WebView view, int newProgress)
            {

                if (newProgress == 100)
                {
                    progressBar.Visibility = ViewStates.Invisible;
                    relativeContent.Visibility = ViewStates.Visible;
                }
                else
                {
                    progressBar.Visibility = ViewStates.Visible;
                }
            }

        }
        
        /// <summary>
        /// Callback for script results; it casts the value to a Java string but does not keep it.
        /// </summary>
        class JavaScriptResult : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object result)
            {
                // Convert response
                Java.Lang.String response = (Java.Lang.String)result;
            }

        }
        public class MyJSInterface : Java.Lang.Object
        {
            /// <summary>
            /// The activity the bridge closes when the page asks it to.
            /// </summary>
            Android.App.Activity context;

            public MyJSInterface(Android.App.Activity context)
            {
                this.context = context;
            }

            /// <summary>
            /// Export exposes the method to Java under this name, so page script can call
            /// Android.salirVentana() to finish the hosting activity.
            /// </summary>
            [Android.Webkit.JavascriptInterface]
            [Export]
            public void salirVentana()
            {
                context.Finish();
            }

        }
    }
}
