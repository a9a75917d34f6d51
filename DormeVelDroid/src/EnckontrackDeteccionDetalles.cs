/*
 * Shows a set of detected-movement points on a map: the "enckontrackGeo" extra is deserialized as
 * a list of Geolocalizacion and kept in a field until the map is ready. OnMapReady then centers
 * the camera at zoom 14 on the first point and adds one marker per point, titled with its date and
 * time. Coordinates are parsed only there, from strings in the invariant culture. The static mainP
 * panel is emptied on destroy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Preferences;
using Android.Graphics;
using Android.Graphics.Drawables;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Droid;
using DormeVel.Exceptions;
using Android.Content.PM;
using Android.Net;

using ZXing;
using Android.Views;
using DormeVel.ResX;
using Android.Locations;
using DormeVel.Droid.Utils;
using DormeVel.Modelo.Validacion;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using AndroidX.LocalBroadcastManager.Content;
using Plugin.Connectivity;
using DormeVel.Rest.Modelo.Telvanex;

namespace DormeVel.Droid
{
    /// <summary>
    /// No orientation lock is set here, so this screen can rotate, and a rotation recreates the
    /// activity.
    /// </summary>
    [Activity(Label = "")]
    public class EnckontrackDeteccionDetalles : AppCompatActivity, IOnMapReadyCallback
    {
        public double UbicacionLatitude;
        public double UbicacionLonguitude;
        public string UbicacionTitulo = "";
        /// <summary>
        /// Set in OnCreate and read in OnMapReady; it must hold at least one entry, because the
        /// camera is centered using index 0.
        /// </summary>
        private List<Geolocalizacion> geoLocalizacion;

        public static LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.DeteccionMovimiento2;
            string jsonP = this.Intent.GetStringExtra("enckontrackGeo");

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TelvanexDeteccionDetalle);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // An empty JSON list deserializes without error here, but it makes OnMapReady throw
            // when it reads geoLocalizacion[0].
            geoLocalizacion = JsonConvert.DeserializeObject<List<Geolocalizacion>>(jsonP);

            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
            // An existing fragment in the container is reused; otherwise one is added, and
            // ExecutePendingTransactions attaches it synchronously so GetMapAsync can be called on
            // it right away.
            SupportMapFragment mapFragment = (SupportMapFragment)fm.FindFragmentById(Resource.Id.relativemap_container);
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = fm.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.relativemap_container, mapFragment, "mapFragment");
                fragmentTransaction.Commit();
                fm.ExecutePendingTransactions();
            }

            mapFragment.GetMapAsync(this);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            // The camera is centered on the first point only, at zoom 14, so later points may fall
            // outside the initial view.
            LatLng ubi = new LatLng(double.Parse(geoLocalizacion[0].latitud, CultureInfo.InvariantCulture), double.Parse(geoLocalizacion[0].longitud, CultureInfo.InvariantCulture));

            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(ubi, 14));

            // Each coordinate is parsed with the invariant culture; one bad value stops the loop and
            // drops the remaining markers.
            foreach (Geolocalizacion item in geoLocalizacion)
            {
                // Each marker title joins the point's date and time with " - ".
                googleMap.AddMarker(
                   new MarkerOptions()
                       .SetPosition(new LatLng(double.Parse(item.latitud, CultureInfo.InvariantCulture), double.Parse(item.longitud, CultureInfo.InvariantCulture)))
                       .SetTitle(item.fecha + " - " + item.hora));
            }
        }


        /// <summary>
        /// The up arrow finishes the activity; other items fall through to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
