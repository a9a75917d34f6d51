/*
 * Shows a chat page in a WebView inside a portrait activity with a white toolbar whose Up arrow
 * closes it. OnCreate styles the toolbar, hides the content container and hands it, along with the
 * progress spinner, to the nested chrome client before loading a fixed URL. The client keeps the
 * spinner visible while the page loads and reveals the container once progress reaches 100.
 * OnDestroy releases the WebView.
 */
using System;
using Android.App;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using DormeVel.ResX;
using Android.Widget;

namespace DormeVel.Droid.Controllers
{
     [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Chat : AppCompatActivity
    {
        private WebView web_view;
        private ProgressBar progressBar;
        private RelativeLayout relativeContent;

        /// <summary>
        /// web_view is assigned only in OnCreate, so this teardown assumes OnCreate completed;
        /// Destroy frees the WebView's native resources once the activity is gone.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
            web_view.Destroy();
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {

            // Set before SetSupportActionBar so the toolbar shows this text once it becomes the
            // action bar.
            Title = RecursosApp.Chat;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Chat);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            // Making the toolbar the support action bar routes its Up arrow to
            // OnOptionsItemSelected as the Home item.
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLogin);
            // Multiply tints the spinner's indeterminate drawable toward the given color.
            progressBar.IndeterminateDrawable
                .SetColorFilter(Color.ParseColor("#B559AA"), 
                PorterDuff.Mode.Multiply);
            relativeContent = FindViewById<RelativeLayout>(Resource.Id.contenidoConfigBuscador);

            web_view = (WebView)this.FindViewById(Resource.Id.webviewChat);
            // Hidden until the chrome client reports 100 percent, so a half-rendered page is never
            // shown.
            relativeContent.Visibility = ViewStates.Invisible;
            web_view.SetWebChromeClient(new myWebClient(progressBar, relativeContent));
            // A plain WebViewClient keeps link navigation inside this WebView instead of handing
            // URLs to an external browser.
            web_view.SetWebViewClient(new WebViewClient());
            WebSettings webSettings = web_view.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.LoadsImagesAutomatically = true;
            // NoCache makes every load go to the network rather than reuse cached responses.
            webSettings.CacheMode = CacheModes.NoCache;
            webSettings.LoadWithOverviewMode = true;
            webSettings.DomStorageEnabled = true;

            web_view.LoadUrl("https://assistant.example/qbot/dormevel/");

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's Up arrow arrives with the platform Home id; finishing returns to
                // the previous activity.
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
            /// newProgress runs 0 to 100; at 40 the spinner is shown, at 100 it is hidden and the
            /// container revealed, and nothing here hides the container again.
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
