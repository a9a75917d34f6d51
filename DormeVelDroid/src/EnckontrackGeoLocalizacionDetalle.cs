/*
 * Shows one geolocation record: the "objectEnckontrack" extra is deserialized as a single
 * Geolocalizacion. Its coordinates are parsed into fields, and its date and time become the marker
 * title. OnCreate fills those fields before requesting the map, and OnMapReady reads them to
 * center the camera at zoom 14 and drop one marker. The static mainP panel is reassigned on each
 * creation and emptied in OnDestroy.
 */
using System;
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
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EnckontrackGeoLocalizacionDetalle : AppCompatActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Parsed in OnCreate and consumed by OnMapReady, so they must be set before GetMapAsync is
        /// called.
        /// </summary>
        public double UbicacionLatitude;
        public double UbicacionLonguitude;
        public double UsuarioLatitude = 0;
        public double UsuarioLonguitude = 0;
        public string UbicacionTitulo = "";

        /// <summary>
        /// Static; each new instance overwrites it, and OnDestroy removes its child views before
        /// forcing a garbage collection.
        /// </summary>
        public static LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Geolocalizacion;

            string json = this.Intent.GetStringExtra("objectEnckontrack");

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TelvanexGeolocalizacionDetalle);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);


            // The extra must hold one Geolocalizacion whose coordinates parse as doubles in the
            // invariant culture, otherwise OnCreate throws.
            Geolocalizacion data = JsonConvert.DeserializeObject<Geolocalizacion>(json);

            UbicacionLatitude = Double.Parse(data.latitud, CultureInfo.InvariantCulture);
            UbicacionLonguitude = Double.Parse(data.longitud, CultureInfo.InvariantCulture);

            
            // Date and time are joined with a single space here, not with " - " as on the movement
            // screen.
            UbicacionTitulo = data.fecha + " " + data.hora;


            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
            // A fragment already in the container is looked up before one is created, so a second
            // map is not added on top of it.
            SupportMapFragment mapFragment = (SupportMapFragment)fm.FindFragmentById(Resource.Id.relativemap_container);
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = fm.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.relativemap_container, mapFragment, "mapFragment");
                fragmentTransaction.Commit();
                // Forces the add to complete now, so the fragment is attached when GetMapAsync
                // runs.
                fm.ExecutePendingTransactions();
            }

            mapFragment.GetMapAsync(this);
        }

        /// <summary>
        /// Called once the map is ready; it uses the fields set in OnCreate.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            LatLng ubi = new LatLng(UbicacionLatitude, UbicacionLonguitude);

            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(ubi, 14));
            googleMap.AddMarker(
                   new MarkerOptions()
                       .SetPosition(ubi)
                       .SetTitle(UbicacionTitulo));
        }

        /// <summary>
        /// The up arrow closes the screen; anything else is passed to the base implementation.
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
