/*
 * Shows any web page passed in by the caller, reading the "url" and "titulo" extras and using the
 * title for the toolbar. It follows the same load pattern as the chat screen: the content
 * container stays hidden and a spinner shows until the nested chrome client reports 100 percent.
 * This screen also lets scripts open windows. OnDestroy empties the root layout and then destroys
 * the WebView.
 */
using Android.App;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using System;
using Android.Graphics;
using Android.Widget;
using Android.OS;

namespace DormeVel.Droid.Controllers
{

     [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaginaWeb : AppCompatActivity
    {
        private RelativeLayout main_screen;
        private WebView web_view;
        private ProgressBar progressBar;
        private RelativeLayout relativeContent;
        /// <summary>
        /// Set true once the URL is loaded and false on destroy.
        /// </summary>
        private bool webCargada;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches every child of the root layout, the WebView included, before it is
            // destroyed.
            main_screen.RemoveAllViews();
            System.GC.Collect();
            web_view.Destroy();
            webCargada = false;
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PaginaWeb);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Both extras come from the caller; GetStringExtra returns null for a missing key.
            string url = Intent.GetStringExtra("url");
            string titulo = Intent.GetStringExtra("titulo");
            // Set after SetSupportActionBar, so the toolbar shows the caller's title.
            Title = titulo;
            main_screen = (RelativeLayout)FindViewById(Resource.Id.relativePaginaWeb);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLogin);
            progressBar.IndeterminateDrawable
                .SetColorFilter(Color.ParseColor("#B559AA"),
                PorterDuff.Mode.Multiply);
            relativeContent = FindViewById<RelativeLayout>(Resource.Id.contenidoConfigBuscador);

            web_view = (WebView)this.FindViewById(Resource.Id.webDetalleWeb);
            // Kept hidden until the chrome client reports full progress.
            relativeContent.Visibility = ViewStates.Invisible;
            web_view.SetWebChromeClient(new myWebClient(progressBar, relativeContent));
            web_view.SetWebViewClient(new WebViewClient());

            WebSettings webSettings = web_view.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.DomStorageEnabled = true;
            // Lets page scripts open new windows automatically, which the chat screen does not
            // allow.
            webSettings.JavaScriptCanOpenWindowsAutomatically = true;
            webSettings.LoadsImagesAutomatically = true;
            webSettings.CacheMode = CacheModes.NoCache;
            webSettings.LoadWithOverviewMode = true;
            web_view.LoadUrl(url);
            webCargada = true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                // The toolbar's Up arrow closes the page.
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

    }
}
