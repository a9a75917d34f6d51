/*
 * Hosts a tabbed screen with a styled toolbar and up arrow on top and a ViewPager holding three
 * fragments for geolocation, motion detection and theft reporting. SubTabsFragmentAdapter pairs
 * each fragment with the tab title at the same index, and the TabLayout is tied to the pager so
 * that taps and swipes stay in step. Leaving by the up arrow or the back key finishes the activity
 * with Result.Ok and an empty intent.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Runtime;
using ZXing.Mobile;
using System;
using DormeVel.Rest.Modelo;
using DormeVel.Droid.Controllers;
using Newtonsoft.Json;
using DormeVel.Servicios;
using Plugin.Connectivity;
using Android.Preferences;
using Android.Provider;
using DormeVel.Modelo.Configuracion;
using DormeVel.Exceptions;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.DB.Entities;
using AndroidX.Fragment.App;
using DormeVel.Droid.Utils;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;
using AndroidX.AppCompat.Widget;
using DormeVel.ResX;

// Se usa en Views
namespace DormeVel.Droid
{
[Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
public class Enckontrack : AndroidX.AppCompat.App.AppCompatActivity
    {
        private ViewPager viewPagerr;
        private TabLayout tabLayout;
        /// <summary>
        /// Pages shown by the pager, whose order must match tabNames.
        /// </summary>
        private AndroidX.Fragment.App.Fragment[] fragments;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Telvanex;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.menu_enckontrack);
            Toolbar toolbar;
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Indexes 0, 1 and 2 line up with the titles below, so reordering one list without the
            // other mislabels the tabs.
            fragments = new AndroidX.Fragment.App.Fragment[]
            {
                new EnckontrackGeoLocalizacion(),
                new EnckontrackDeteccion(),
                new EnckontrackReportar()
            };

            Java.Lang.ICharSequence[] tabNames = Android.Runtime.CharSequence.ArrayFromStringArray(new string[]
            {
                RecursosApp.Geolocalizacion,
                RecursosApp.DeteccionMovimiento2,
                RecursosApp.ReportarRobo
            });

            viewPagerr = (ViewPager)FindViewById(Resource.Id.viewpagerMain);
            viewPagerr.Adapter = new SubTabsFragmentAdapter(SupportFragmentManager, fragments, tabNames);

			tabLayout = (TabLayout)FindViewById(Resource.Id.tabs);
            tabLayout.SetSelectedTabIndicatorColor(Android.Graphics.Color.ParseColor("#00818A"));

            tabLayout.SetTabTextColors(Android.Graphics.Color.ParseColor("#000000"), Android.Graphics.Color.ParseColor("#910580"));
            tabLayout.SetBackgroundColor(Android.Graphics.Color.ParseColor("#EBECEC"));

            // Creates one tab per adapter page and keeps the selected tab and the pager position
            // in sync.
            tabLayout.SetupWithViewPager(viewPagerr);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar up arrow finishes with Result.Ok the same way the back button does.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Intent it = new Intent();
                SetResult(Result.Ok, it);
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
            // Sets the result before finishing so the caller receives Result.Ok on this path as
            // well as on the up-arrow path.
            Intent it = new Intent();
            SetResult(Result.Ok, it);
            Finish();
            base.OnBackPressed();
        }
    }
}
