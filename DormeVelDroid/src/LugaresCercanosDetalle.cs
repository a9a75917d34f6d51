/*
 * Shows the details of one place, received as JSON in the "object" intent extra: its name, zone
 * and phone, a map marker, and a directions button. OnCreate parses the place, reads the user's
 * last network location into the Usuario fields, then requests the map. OnMapReady centers the map
 * on the place. The directions button opens Google Maps with a route when the user's position is
 * known, or just the place otherwise. Tapping the phone number opens the dialer.
 */
using System;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using ZXing.Mobile;
using ZXing;

using DormeVel.Modelo.Validacion;
using DormeVel.Rest.Modelo.Lugares;
using DormeVel.ResX;


using Android;
using Newtonsoft.Json;


namespace DormeVel.Droid
{
    [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LugaresCercanosDetalle : AndroidX.AppCompat.App.AppCompatActivity, IOnMapReadyCallback
    {
        public string UbicacionTitulo = "";
        public double UbicacionLatitude = 0;
        public double UbicacionLonguitude = 0;
        /// <summary>
        /// The user coordinates stay 0 when no location could be read. The directions button treats
        /// a latitude of 0 as no known position.
        /// </summary>
        public double UsuarioLatitude = 0;
        public double UsuarioLonguitude = 0;
        private Validaciones validaciones;
        /// <summary>
        /// Because this field is static, it holds the layout of the most recently created instance.
        /// OnDestroy removes all of its child views.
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
            string _data = Intent.GetStringExtra("object");
            string Titulo = Intent.GetStringExtra("titulo");
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.LugaresDetalle_layout);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = Titulo;
            SetSupportActionBar(toolbar);

            // HABILITA BOTON ATRAS
            (SupportActionBar).SetDisplayHomeAsUpEnabled(true);
            validaciones = new Validaciones(this);
            
            Lugar lugar = JsonConvert.DeserializeObject<Lugar>(_data);
            var txt_titulo = FindViewById<TextView>(Resource.Id.txt_titulo);
            var txt_direccion = FindViewById<TextView>(Resource.Id.txt_direccion);
            var txt_telefono = FindViewById<TextView>(Resource.Id.txt_telefono);
            txt_titulo.Text = lugar.nombre;
            // The address line shows the place's zona, while the list rows show detalle.direccion.
            txt_direccion.Text = lugar.zona;
            txt_telefono.Text = lugar.detalle.telefono;
            // The coordinates are parsed with the invariant culture, so a value such as "19.43"
            // reads the same whatever the device culture.
            UbicacionLatitude = double.Parse(lugar.latitud, CultureInfo.InvariantCulture);
            UbicacionLonguitude = double.Parse(lugar.longitud, CultureInfo.InvariantCulture);
            UbicacionTitulo = lugar.nombre;

            var btnComoLlegar = FindViewById<Button>(Resource.Id.button1);
            btnComoLlegar.Text = DormeVel.ResX.RecursosApp.ComoLlegar;

            btnComoLlegar.Click += (sender, e) => 
            {
                string geoUri = "";
                // The route form is used only when GPS permission succeeds and a user latitude was
                // stored. For example, a user at 19.4,-99.1 and a place at 19.43,-99.13 give
                // saddr=19.4,-99.1&daddr=19.43,-99.13. Otherwise the URL only queries the place.
                if(validaciones.isPermissionGps() == PermissionVal.Exitoso && UsuarioLatitude != 0)
                {
                    // ToString uses the invariant culture, so the decimal separator never clashes
                    // with the comma that separates latitude from longitude.
                    geoUri = "http://maps.google.com/maps?saddr=" + UsuarioLatitude.ToString(CultureInfo.InvariantCulture) + "," + UsuarioLonguitude.ToString(CultureInfo.InvariantCulture) + "&daddr=" + UbicacionLatitude.ToString(CultureInfo.InvariantCulture) + "," + UbicacionLonguitude.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    geoUri = "http://maps.google.com/maps?q=" + UbicacionLatitude.ToString(CultureInfo.InvariantCulture) + "," + UbicacionLonguitude.ToString(CultureInfo.InvariantCulture);
                }

                Intent mapIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(geoUri));
                // The chooser lets the user pick which app opens the URL.
                StartActivity(Intent.CreateChooser(mapIntent, RecursosApp.MensajeSeleccionaAppAndroid));
            };

            txt_telefono.Click += (sender, e) =>
            {
                if(validaciones.permissionPhone() == PermissionVal.Exitoso)
                {
                    // Spaces are stripped before building the tel URI, so "55 1234 5678" becomes
                    // tel:5512345678. ActionDial opens the dialer without placing the call.
                    var uri = Android.Net.Uri.Parse("tel:" + lugar.detalle.telefono.Replace(" ", ""));
                    var intent = new Intent(Intent.ActionDial, uri);
                    StartActivity(intent);
                }
            };

            // This runs synchronously in OnCreate, so the user coordinates are already set, or
            // left at 0, before the button can be pressed.
            UsuarioLocation();
            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
            SupportMapFragment mapFragment = (SupportMapFragment)fm.FindFragmentById(Resource.Id.map);
            // If the layout has no map fragment, one is created and added.
            // ExecutePendingTransactions commits it right away, before GetMapAsync is called.
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                AndroidX.Fragment.App.FragmentTransaction transaction = fm.BeginTransaction();
                transaction.Add(Resource.Id.map, mapFragment, "mapFragment");
                transaction.Commit();
                fm.ExecutePendingTransactions();
            }
            mapFragment.GetMapAsync(this);
        }

        public void OnMapReady(GoogleMap googleMap) 
        {
            LatLng ubicacionLugar = new LatLng(UbicacionLatitude, UbicacionLonguitude);
            // The camera jumps to the place at zoom level 14, and the marker's title is the place
            // name.
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(ubicacionLugar, 14));
            googleMap.AddMarker(new MarkerOptions().SetPosition(ubicacionLugar).SetTitle(UbicacionTitulo));
        }

        /// <summary>
        /// Both the network and the GPS provider must be enabled, and if either is off a notice is
        /// shown. Even so, only the network provider's last known location is read. A missing
        /// location permission, which raises SecurityException, returns silently. A null location
        /// shows the notice.
        /// </summary>
        private void UsuarioLocation()
        {
            var locationManager = (Android.Locations.LocationManager)ApplicationContext.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(Android.Locations.LocationManager.NetworkProvider))
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoLugar), this).Show();
                return;
            }
            if (!locationManager.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider))
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoLugar), this).Show();
                return;
            }
            Android.Locations.Location lastKnownLocation;
            try
            {
                lastKnownLocation = locationManager.GetLastKnownLocation(Android.Locations.LocationManager.NetworkProvider);
            }
            catch (Java.Lang.SecurityException)
            {
                return;
            }
            if(lastKnownLocation == null)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoLugar), this).Show();
                return;
            }
            UsuarioLatitude = lastKnownLocation.Latitude;
            UsuarioLonguitude = lastKnownLocation.Longitude;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }   
    }
}
