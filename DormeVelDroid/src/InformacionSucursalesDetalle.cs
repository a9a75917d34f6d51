/*
 * Shows one branch: its name, address, phone and hours from the "object" extra, a map with its
 * marker, a dial button and a directions button. OnCreate sets up Validaciones and LocationQM,
 * registers a receiver for location-provider changes that reruns UsuarioLocation, and calls
 * UsuarioLocation once itself. UsuarioLocation checks GPS permission and provider state, hiding
 * the map and showing a notice when a check fails. When both pass, it stores the user's fix or
 * starts listenerThread to poll for one every two seconds. Once the user's coordinates are known,
 * the directions button builds a route from the user to the branch instead of only pointing at the
 * branch.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Preferences;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Threading.Tasks;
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

namespace DormeVel.Droid
{
    [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionSucursalesDetalle : AppCompatActivity, IOnMapReadyCallback
    {
        public double UbicacionLatitude;
        public double UbicacionLonguitude;
        /// <summary>
        /// The user's position; 0 means no fix yet, and the directions button compares
        /// UsuarioLatitude with 0 to choose the URL form.
        /// </summary>
        public double UsuarioLatitude = 0;
        public double UsuarioLonguitude = 0;
        public static LinearLayout mainP;
        Validaciones validaciones;
        TextView TextViewValidation;
        /// <summary>
        /// The same view that holds the map fragment; UsuarioLocation hides it while a location
        /// problem is shown.
        /// </summary>
        LinearLayout relativeMapConteiner;
        GoogleMap googleMap;
        public LocationQM locationQM;
        MyLocalBroadcastGPS gpsLocationReceiver;
        public string UbicacionTitulo = "";
        /// <summary>
        /// Unregisters the receiver registered in OnCreate before clearing the static panel.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterReceiver(gpsLocationReceiver);
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            String titulo = this.Intent.GetStringExtra("titulo");

            SetContentView(Resource.Layout.SucursalesDetalle);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = titulo;

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);


            validaciones = new Validaciones(this);
            // initLocation is called right after construction, before UsuarioLocation below asks
            // this object for a location.
            locationQM = new LocationQM(this);

            locationQM.initLocation();

            //Receiver GPS
            gpsLocationReceiver = new MyLocalBroadcastGPS();
            // Whenever the receiver fires, the permission and provider checks run again, so
            // turning location on brings back the map and fetches the user's position.
            gpsLocationReceiver.LocationEvent += () =>
            {
                UsuarioLocation();
            };
            // Registered on the activity for the platform's PROVIDERS_CHANGED broadcast, and
            // unregistered in OnDestroy.
            RegisterReceiver(gpsLocationReceiver, new IntentFilter("android.location.PROVIDERS_CHANGED"), ActivityFlags.GrantWriteUriPermission);

            String data = this.Intent.GetStringExtra("object");
            SucursalDetalles sucursal = JsonConvert.DeserializeObject<SucursalDetalles>(data);

            // Coordinates are parsed with the invariant culture, since they use a dot decimal
            // separator; the list screen only filters empty or "null"
            // values.
            UbicacionLatitude = Double.Parse(sucursal.latitud, System.Globalization.CultureInfo.InvariantCulture);
            UbicacionLonguitude = Double.Parse(sucursal.longitud, System.Globalization.CultureInfo.InvariantCulture);

            TextView nombre = (TextView)FindViewById(Resource.Id.tvNombre);
            TextView direccion = (TextView)FindViewById(Resource.Id.tvDireccion);
            Button telefono = (Button)FindViewById(Resource.Id.tvTelefono);
            TextView horario = (TextView)FindViewById(Resource.Id.tvHorario);

            TextViewValidation = (TextView)FindViewById(Resource.Id.tvValidation);
            relativeMapConteiner = (LinearLayout)FindViewById(Resource.Id.relativemap_container);

            nombre.Text = sucursal.nombre;

            direccion.Text = sucursal.direccion;
            telefono.Text = RecursosApp.Telefono.ToUpper() + ": " + sucursal.telefono;
            horario.Text = RecursosApp.HorarioAtencion + sucursal.horario;

            // If phone permission isn't granted, the notice is shown with a tap handler that opens
            // this app's system settings page. UsuarioLocation, called further down, first hides
            // this view again, so it stays visible only if a location check there shows it.
            if (validaciones.permissionPhone() != PermissionVal.Granted)
            {
                TextViewValidation.Text = RecursosApp.ValidationGPSPermission;
                TextViewValidation.Visibility = ViewStates.Visible;
                TextViewValidation.Click += (object sender, EventArgs e) =>
                {
                    Intent intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                    StartActivity(new Intent(intent));
                };
            }

            // Does nothing when the phone is empty. Otherwise spaces are stripped, so "55 1234
            // 5678" becomes "tel:5512345678", and ActionDial opens the dialer with that number
            // without placing the call. Without permission, the notice is shown instead.
            telefono.Click += delegate
            {
                if (!String.IsNullOrEmpty(sucursal.telefono))
                {
                    if (validaciones.permissionPhone() == PermissionVal.Granted)
                    {
                        var call = Android.Net.Uri.Parse("tel:" + sucursal.telefono.Replace(" ", ""));
                        var callIntent = new Intent(Intent.ActionDial, call);
                        StartActivity(callIntent);
                    }
                    else
                    {
                        TextViewValidation.Visibility = ViewStates.Visible;
                    }
                }
            };

            UbicacionTitulo = sucursal.nombre;

            Button comoLlegar = FindViewById<Button>(Resource.Id.butLLegar);
            comoLlegar.Text = RecursosApp.ComoLlegar;

            // With GPS permission and a stored user fix, the URL gives saddr (user) and daddr
            // (branch) for a route. Otherwise, including when permission is granted but
            // UsuarioLatitude is still 0, it uses q= with the branch only. The chooser lets the
            // user pick the app that opens it.
            comoLlegar.Click += delegate
            {
                String uri = "";
                if (validaciones.isPermissionGps() == PermissionVal.Granted && UsuarioLatitude != 0)
                {
                    uri = "http://maps.google.com/maps?saddr=" + UsuarioLatitude + "," + UsuarioLonguitude + "&daddr=" + UbicacionLatitude + "," + UbicacionLonguitude;
                }
                else
                {
                    uri = "http://maps.google.com/maps?q=" + UbicacionLatitude + "," + UbicacionLonguitude;
                }
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
                StartActivity(Intent.CreateChooser(intent, RecursosApp.MensajeSeleccionaAppAndroid));
            };

            // Runs before the map is requested, so the notice and the map visibility are decided
            // during OnCreate.
            UsuarioLocation();

            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;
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

        /// <summary>
        /// The map shows only the branch marker; the user's coordinates stored in the fields are
        /// not drawn here.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;

            LatLng ubi = new LatLng(UbicacionLatitude, UbicacionLonguitude);

            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(ubi, 14));
            googleMap.AddMarker(
                   new MarkerOptions()
                       .SetPosition(ubi)
                       .SetTitle(UbicacionTitulo));

        }

        /// <summary>
        /// Each call first shows the map and hides the notice, then reverts both if a check fails.
        /// A missing permission also attaches another tap handler that opens app settings, while a
        /// disabled provider shows a different message without one. When both checks pass, a null
        /// location hands off to listenerThread and a non-null one is stored in the user fields.
        /// </summary>
        public void UsuarioLocation()
        {
            TextViewValidation.Visibility = ViewStates.Gone;
            relativeMapConteiner.Visibility = ViewStates.Visible;
            if (validaciones.permissionGps(TextViewValidation) != PermissionVal.Granted)
            {
                TextViewValidation.Text = RecursosApp.ValidationGPSPermission;
                TextViewValidation.Visibility = ViewStates.Visible;
                // Invisible rather than Gone, so the map area keeps its space in the layout.
                relativeMapConteiner.Visibility = ViewStates.Invisible;
                TextViewValidation.Click += (object sender, EventArgs e) =>
                {
                    Intent intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                    StartActivity(new Intent(intent));
                };
                return;
            }
            else if (validaciones.isProviderEnabled() == ProviderVal.Disabled)
            {
                TextViewValidation.Text = RecursosApp.ValidationLocationPermission;
                TextViewValidation.Visibility = ViewStates.Visible;
                relativeMapConteiner.Visibility = ViewStates.Invisible;
                return;
            }


            Android.Locations.Location location = locationQM.getLocation();

            if (location == null)
            {
                // listenerThread is started on the UI thread, so its awaits resume there and
                // UsuarioLocation can update views.
                RunOnUiThread(listenerThread);
            }
            else {
                UsuarioLatitude = location.Latitude;
                UsuarioLonguitude = location.Longitude;
            }
        }

        /// <summary>
        /// Polls locationQM every 2000 ms until it returns a location, then calls UsuarioLocation,
        /// which repeats the checks and asks for the location again to store it. The loop stops
        /// only once a location is returned.
        /// </summary>
        private async void listenerThread()
        {
            Android.Locations.Location location = null;
            while (location == null)
            {
                location = locationQM.getLocation();
                if (location != null)
                {
                    UsuarioLocation();
                    break;
                }
                await Task.Delay(2000);
            }
        }

        /// <summary>
        /// The up arrow finishes the activity; other items go to the base class.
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
        /// <summary>
        /// Declared as a non-exported receiver with a PROVIDERS_CHANGED filter; OnCreate also
        /// creates and registers an instance of it.
        /// </summary>
        [BroadcastReceiver(Exported = false)]
        [IntentFilter(new string[] { LocationManager.ProvidersChangedAction })]
        public class MyLocalBroadcastGPS : BroadcastReceiver
        {
            public const String GPS_CHANGE = "GPSCHANGE";


            public MyLocalBroadcastGPS()
            {
            }

            // Rebroadcasts the change as GPS_CHANGE, then raises LocationEvent. With no handler
            // attached, Invoke throws on the null event, and the catch swallows that as well as
            // any error from the handler.
            public override void OnReceive(Context context, Intent intent)
            {
                context.SendBroadcast(new Intent(GPS_CHANGE));
                try
                {
                    LocationEvent.Invoke();
                } catch (System.Exception e)
                {

                }
            }
            public delegate void LocationEventHandler();
            public event LocationEventHandler LocationEvent;
        }
    }
}
