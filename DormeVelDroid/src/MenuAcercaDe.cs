/*
 * Shows the about screen: a toolbar with an up arrow, two texts from resources, two tappable
 * labels that open web pages, and the version line. The version line joins the localized label and
 * ConfApp.VER_ANDROID with a space.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using ZXing.Mobile;
using Android.Graphics;


// Se usa en Views
namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MenuAcercaDe : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Kept as a field so that OnDestroy can release it.
        /// </summary>
        private Android.Widget.RelativeLayout main_screen;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            main_screen = null;

            GC.Collect();
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            Title = DormeVel.ResX.RecursosApp.AcercaDe;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.menu_acercade);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            main_screen = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.main_screen);
            main_screen.Visibility = Android.Views.ViewStates.Visible;
            // Makes the toolbar the action bar, which the SupportActionBar call below depends on.
            SetSupportActionBar(toolbar);

            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            TextView link = FindViewById<TextView>(Resource.Id.Dravivio);
            TextView norvebex = FindViewById<TextView>(Resource.Id.Norvebex);
            TextView version = FindViewById<TextView>(Resource.Id.textView6);
            TextView txtDesarrollo = FindViewById<TextView>(Resource.Id.txtDesarrollo);
            TextView txtPara = FindViewById<TextView>(Resource.Id.txtPara);


            txtDesarrollo.Text = ResX.RecursosApp.AcercaDeDesarrollado;
            txtPara.Text = ResX.RecursosApp.AcercaDePara;


            // Each label opens its web address through an ACTION_VIEW intent, so the page is shown
            // by whichever app handles web links.
            link.Click += delegate
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://www.dravivio.example");
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
            norvebex.Click += delegate
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://www.norvebex.example");
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
            version.Text = ResX.RecursosApp.Version + " " + ConfApp.VER_ANDROID;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar up arrow just closes the screen.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
