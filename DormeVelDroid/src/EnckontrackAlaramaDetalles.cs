/*
 * Shows one speed alarm: the "object" intent extra is deserialized as a Velocidad, its speed and
 * date-time fill two text views, and its coordinates and speed are kept in fields. OnCreate must
 * store those fields before calling GetMapAsync, because OnMapReady reads them later when the map
 * arrives, then centers the camera on the point at zoom 14 with one marker. The static mainP panel
 * is reassigned on each creation and emptied in OnDestroy.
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
    public class EnckontrackAlaramaDetalles : AppCompatActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Filled in OnCreate from the alarm's latitude and longitude, and read by OnMapReady to
        /// place the camera and the marker.
        /// </summary>
        public double UbicacionLatitude;
        public double UbicacionLonguitude;
        public string UbicacionTitulo = "";

        /// <summary>
        /// Static, so it holds the layout of the most recently created instance; OnDestroy clears
        /// its child views.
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
            Title = RecursosApp.AlarmaVelocidad;
            // The extra is read before base.OnCreate; the launching Intent is already available at
            // that point.
            string json = this.Intent.GetStringExtra("object");

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TelvanexAlarmaDetalle);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor((int)Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);

            SetSupportActionBar(toolbar);
            // The toolbar must already be the support action bar here; the up arrow it shows then
            // arrives as Android.Resource.Id.Home in OnOptionsItemSelected.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The "object" extra must hold a Velocidad; latitude and longitude must parse as
            // doubles in the invariant culture or OnCreate throws.
            Velocidad data = JsonConvert.DeserializeObject<Velocidad>(json);
            TextView velocidad = FindViewById<TextView>(Resource.Id.tvVelocidad);
            TextView fecha = FindViewById<TextView>(Resource.Id.tvFecha);

            velocidad.Text = data.velocidad;
            // Date and time are shown as one string joined by " - ".
            fecha.Text = data.fecha + " - " + data.hora;

            UbicacionLatitude = Double.Parse(data.latitud, CultureInfo.InvariantCulture);
            UbicacionLonguitude = Double.Parse(data.longitud, CultureInfo.InvariantCulture);
            UbicacionTitulo = data.velocidad;

            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;

            // A map fragment already in the container is reused, and a new one is added only when
            // none is found.
            SupportMapFragment mapFragment = (SupportMapFragment)fm.FindFragmentById(Resource.Id.relativemap_container);
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                AndroidX.Fragment.App.FragmentTransaction fragmentTransaction = fm.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.relativemap_container, mapFragment, "mapFragment");
                fragmentTransaction.Commit();
                // Runs the commit at once, so the new fragment is attached before GetMapAsync is
                // called on it.
                fm.ExecutePendingTransactions();
            }

            // The map is delivered asynchronously to OnMapReady on this activity.
            mapFragment.GetMapAsync(this);
        }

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
        /// The toolbar's up arrow closes this screen; any other item goes to the base handling.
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
