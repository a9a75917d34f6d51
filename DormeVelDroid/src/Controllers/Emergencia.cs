/*
 * Lets the user pick a point on a map and a policy, then sends an assistance emergency for them.
 * The activity first checks GPS permission and whether the provider is on. It reads the device
 * location, polling once a second while none is available. It then centres the map on that
 * location, and as the user pans it keeps the camera target in marker. A chosen policy comes back
 * from PolizaSeleccionar as JSON through OnActivityResult into plz, and OnResume turns it into
 * poliza. reportar geocodes marker, sends a RegistroEmergenciaRestRequest and, on success, returns
 * the policy to the caller through finish.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Content.PM;
using AndroidX.LocalBroadcastManager.Content;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Android.Preferences;
using Android.Net;
using Android.Graphics;
using Google.Android.Material.FloatingActionButton;
using LocationQM = DormeVel.Droid.Utils.LocationQM;
using Newtonsoft.Json;
using DormeVel.Modelo.Validacion;
using DormeVel.Modelo.Configuracion;
using DormeVel.Droid.Utils;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.Exceptions;
using DormeVel.DB.Entities;
using Java.Interop;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Servicios.Informacion;
using DormeVel.ResX;
using AndroidX.Core.Net;
using AndroidX.Core.View;
using AndroidX.Core.Content;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.AppCompat.Content.Res;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.DrawerLayout.Widget;

namespace DormeVel.Droid.Controllers
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]

    public class Emergencia : AppCompatActivity, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnCameraChangeListener
    {
        /// <summary>
        /// Device coordinates written by UsuarioLocation; if no fix was read before OnMapReady, the
        /// first camera position is 0,0.
        /// </summary>
        public double UsuarioLatitude = 0.0;
        public double UsuarioLonguitude = 0.0;

        /// <summary>
        /// Drops the selected policy, empties the content layout and unregisters
        /// gpsLocationReceiver through LocalBroadcastManager.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            poliza = null;
            main_content.RemoveAllViews();
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(gpsLocationReceiver);
            GC.Collect();
        }

        private Poliza poliza;
        private Button BtnSeleccionPoliza;
        private View view;
        private LinearLayout main_content;
        /// <summary>
        /// Point that gets reported: set to the user location when the map is centred, then
        /// replaced by the camera target on each camera change, so it follows the centre of the
        /// map.
        /// </summary>
        private LatLng marker;
        private Button BtnPosicion;
        private Button BtnReportar;
        /// <summary>
        /// Shared by the policy picker, location settings and result intents; each use overwrites
        /// it.
        /// </summary>
        private Intent intent;
        private Validaciones validaciones;

        private FloatingActionButton AsistenciaMiPosicion;
        private TextView txtUbicacion;
        private TextView TextViewValidation;
        private ImageView asistencia_pin;
        private RelativeLayout relativeMapConteiner;
        private MyLocalBroadcastGPS gpsLocationReceiver;
        RelativeLayout relativeProgress;
        int idIdioma;

        public DormeVel.Droid.Utils.LocationQM locationQM;

        public static Emergencia Instance;

        /// <summary>
        /// JSON of the policy chosen in PolizaSeleccionar, set in OnActivityResult and consumed and
        /// cleared in OnResume, which Android runs after OnActivityResult when this activity comes
        /// back to the front.
        /// </summary>
        public string plz;

        /// <summary>
        /// Set once the map finishes its first render.
        /// </summary>
        private bool MapaListo = false;

        private GoogleMap googleMap;

        public ScaleGestureDetector scaleGestureDetector;

        public GoogleMap getMap()
        {
            return googleMap;
        }

        public LatLng GetLatLng()
        {
            return marker;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Emergencia;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.cat_emergency);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Defaults to 0 when the caller passed no language extra.
            idIdioma = this.Intent.GetIntExtra("idIdioma", 0);
            validaciones = new Validaciones(this);
            locationQM = new LocationQM(this);
            // Must run before the first getLocation call made inside UsuarioLocation below.
            locationQM.initLocation();

            main_content = (LinearLayout)FindViewById(Resource.Id.main_content);
            BtnSeleccionPoliza = (Button)FindViewById(Resource.Id.btnSeleccionPoliza);
            AsistenciaMiPosicion = (FloatingActionButton)FindViewById(Resource.Id.fab);
            txtUbicacion = (TextView)FindViewById(Resource.Id.txtUbicacion);
            asistencia_pin = (ImageView)FindViewById(Resource.Id.asistencia_pin);
            TextViewValidation = (TextView)FindViewById(Resource.Id.textValidateView);

            relativeMapConteiner = (RelativeLayout)FindViewById(Resource.Id.rlMapContainer);
            relativeProgress = (RelativeLayout)FindViewById(Resource.Id.relativeProgress);
            BtnReportar = (Button)FindViewById(Resource.Id.btnReportarDesdeEmergencia);
            txtUbicacion.Text = RecursosApp.AVPIN;
            // The pin is decoded scaled to 80 by 80 through ResizeImage.
            asistencia_pin.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(this.Resources, Resource.Drawable.pinicon, 80, 80));

            // Runs after every view lookup because UsuarioLocation toggles TextViewValidation,
            // BtnReportar, the map container and the progress panel; googleMap is still null at
            // this point, so only the coordinates are stored.
            UsuarioLocation();
            gpsLocationReceiver = new MyLocalBroadcastGPS();
            // Re-runs the whole location check whenever the receiver fires, so switching GPS on
            // from settings refreshes the screen.
            gpsLocationReceiver.LocationEvent += delegate
            {
                UsuarioLocation();
            };

            // Listens for the system PROVIDERS_CHANGED broadcast, raised when location providers
            // are turned on or off.
            RegisterReceiver(gpsLocationReceiver, new IntentFilter("android.location.PROVIDERS_CHANGED"), ActivityFlags.GrantWriteUriPermission);
            var _fm = SupportFragmentManager;
            var mapFrag = (SupportMapFragment)_fm.FindFragmentById(Resource.Id.map);
            // A map fragment is created only when the layout has none yet;
            // ExecutePendingTransactions applies the commit immediately instead of later, before
            // GetMapAsync is called.
            if (mapFrag == null)
            {
                mapFrag = new SupportMapFragment();
                var tran = _fm.BeginTransaction();
                tran.Add(Resource.Id.map, mapFrag, "mapFragment");
                tran.Commit();
                _fm.ExecutePendingTransactions();
            }

            // OnMapReady is called back once the map is available.
            mapFrag.GetMapAsync(this);
            // evento para centrar la localizacion del usuario
            AsistenciaMiPosicion.Click += delegate
            {
                UsuarioLocation();
            };

            BtnSeleccionPoliza.Text = RecursosApp.SeleccionarPoliza;
            BtnSeleccionPoliza.Click += (b, e) =>
            {
                // When validacionPoliza fails, the selection screen is not opened.
                if (validaciones.validacionPoliza() == false) { return; }
                intent = new Intent(this, typeof(PolizaSeleccionar));
                intent.PutExtra("accion", "emergencia");
                // Request code 1; OnActivityResult reads the result without checking the code.
                this.StartActivityForResult(intent, 1);
            };

            BtnReportar.Text = RecursosApp.EmergenciaBtnAction1 + RecursosApp.EmergenciaBtnAction2;
            BtnReportar.Click += (b, e) =>
            {
                reportar();
            };
        }

        private async void reportar()
        {
            // Checks the general validations and that a policy is selected before showing the
            // loading dialog.
            if (!validaciones.validaciones()) { return; }
            if (this.poliza == null)
            {
                new Alert().Aviso(RecursosApp.SeleccionarPoliza, this).Show();
                return;
            }

            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            // ToString uses the current culture, so in a locale with a comma separator 19.43
            // prints as "19,43"; Replace turns it back into "19.43" for the geocoder and for the
            // request below.
            string dir = await new Geocode().Direccion(marker.Latitude.ToString().Replace(",", "."), marker.Longitude.ToString().Replace(",", "."));
            // A geocode result of "no" shows the AVValMexico warning, closes the loading dialog
            // and stops before anything is sent.
            if (dir.Equals("no"))
            {
                new Alert().Aviso(RecursosApp.AVValMexico, this).Show();
                await progress.Dismiss();
                return;
            }

            try
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
                // Reads the stored push token under the key "pusk_token", or an empty string when
                // none is stored.
                string pushToken = prefs.GetString("pusk_token", "");
                string deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                DormeVel.Servicios.IEmergencias svcAuto = new DormeVel.Servicios.Emergencias();
                // The contact phone is read from configuration kept in the app's personal folder.
                Telefono Phone = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefono();
                // The device's Android ID is sent as uuid.
                string uuid = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                // Coordinates use the same dot-decimal formatting as the geocode call; the request
                // is always ANDROID, type ASISTENCIA, with an empty agente.
                RegistroEmergenciaRestRequest req = new RegistroEmergenciaRestRequest()
                {

                    poliza = this.poliza.Numero,
                    inciso = this.poliza.Inciso,
                    latitud = this.marker.Latitude.ToString().Replace(",", "."),
                    longitud = this.marker.Longitude.ToString().Replace(",", "."),
                    telefono = Phone.NoTelefono,
                    pushToken = pushToken,
                    tipoDispositivo = TipoDispositivoEnum.ANDROID,
                    tipoEmergencia = TipoEmergenciaEnum.ASISTENCIA,
                    agente = "",
                    uuid = uuid


                };
                // Only when this call completes without throwing does the activity close and
                // return the policy.
                await svcAuto.registrarEmergenciaAsistencia(req);
                await progress.Dismiss();
                this.finish(this.poliza);
            }

            catch (ServiceException se)
            {
                // Every branch dismisses the loading dialog before its alert; service errors show
                // their own message.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
            }

            catch (Exception ex)
            {
                // Any other failure shows the generic send-emergency message.
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO("enviar la emergencia"), this).Show();
            }


        }

        /// <summary>
        /// Returns the policy as JSON under emergenciaPoliza with Result.Ok. Back and home pass an
        /// empty Poliza, so the caller gets Ok in every case and must tell them apart by the policy
        /// content.
        /// </summary>
        public void finish(Poliza poliza)
        {
            intent = new Intent();
            intent.PutExtra("emergenciaPoliza", JsonConvert.SerializeObject(poliza));
            this.SetResult(Result.Ok, intent);
            Finish();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only stores the JSON; OnResume turns it into poliza.
            plz = data.GetStringExtra("polizaEmergencia");
        }

        protected override void OnResume()
        {
            // poliza is reset on every resume, so a selection survives only if a fresh plz
            // arrived; returning from location settings, for example, clears it and the button
            // shows the prompt again.
            this.poliza = null;
            BtnSeleccionPoliza.Text = RecursosApp.SeleccionarPoliza.ToUpper();
            if (!string.IsNullOrEmpty(this.plz)) {
                this.poliza = JsonConvert.DeserializeObject<Poliza>(this.plz);
                BtnSeleccionPoliza.Text = this.poliza.Alias;
                this.plz = null;
            }
            base.OnResume();
        }

        /// <summary>
        /// Keeps the map, then, only on first setup (marker still null), centres it at zoom 16 on
        /// the stored coordinates and tracks the camera target through both the listener and the
        /// CameraChange event, each writing marker.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);
            if (marker == null)
            {
                googleMap.Clear();
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.SetOnCameraChangeListener(this);
                googleMap.CameraChange += delegate (object sender, GoogleMap.CameraChangeEventArgs e)
                {
                    marker = e.Position.Target;
                };

                // Builds a pinch detector around the map and stores it in the public
                // scaleGestureDetector field.
                ScaleGestureListener scaleGestureListener = new ScaleGestureListener(googleMap);
                scaleGestureDetector = new ScaleGestureDetector(this, scaleGestureListener);
            }
        }

        public void OnCameraChange(CameraPosition position)
        {
            // Keeps marker equal to the map centre after each pan or zoom.
            marker = position.Target;
        }

        public void OnMapLoaded()
        {
            MapaListo = true;
        }

        /// <summary>
        /// Shows one of three states: the validation text when permission or the provider is
        /// missing, the progress panel while there is no fix, or the map with the report button.
        /// The report button is hidden first, so it becomes visible only after a fix.
        /// </summary>
        public void UsuarioLocation()
        {
            TextViewValidation.Visibility = Android.Views.ViewStates.Gone;
            BtnReportar.Visibility = Android.Views.ViewStates.Invisible;
            relativeMapConteiner.Visibility = Android.Views.ViewStates.Visible;

            // permissionGps may write its own message into TextViewValidation.
            PermissionVal val = validaciones.permissionGps(TextViewValidation);
            if (val != PermissionVal.Aceptado)
            {
                TextViewValidation.Visibility = Android.Views.ViewStates.Visible;
                relativeMapConteiner.Visibility = Android.Views.ViewStates.Invisible;
                return;
            }

            if (validaciones.isProviderEnabled() == ProviderVal.Desactivado)
            {
                TextViewValidation.Text = RecursosApp.ValidationLocationPermission;
                // Tapping the message opens the system location settings; the provider receiver
                // then re-runs this method.
                TextViewValidation.Click += (b, e) =>
                {
                    intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    this.StartActivity(intent);
                };

                TextViewValidation.Visibility = Android.Views.ViewStates.Visible;
                relativeMapConteiner.Visibility = Android.Views.ViewStates.Invisible;
                return;
            }

            // A null fix hides the map behind the progress panel and hands off to listenerThread,
            // which calls back here once a fix exists.
            Location Userlocation = locationQM.getLocation();
            relativeMapConteiner.Visibility = Android.Views.ViewStates.Gone;
            relativeProgress.Visibility = Android.Views.ViewStates.Visible;
            if (Userlocation == null)
            {
                RunOnUiThread(listenerThread);
                return;
            }

            UsuarioLatitude = Userlocation.Latitude;
            UsuarioLonguitude = Userlocation.Longitude;

            relativeProgress.Visibility = Android.Views.ViewStates.Gone;
            relativeMapConteiner.Visibility = Android.Views.ViewStates.Visible;
            TextViewValidation.Visibility = Android.Views.ViewStates.Gone;
            BtnReportar.Visibility = Android.Views.ViewStates.Visible;

            // googleMap is still null on the call from OnCreate; later calls recentre the camera
            // and reset marker to the new fix.
            if (googleMap != null)
            {
                marker = null;
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
            }

        }
        /// <summary>
        /// Polls getLocation once a second until it returns a fix, then calls UsuarioLocation,
        /// which now takes the fix branch. The awaited delay frees the UI thread between polls, and
        /// any exception ends the polling silently.
        /// </summary>
        private async void listenerThread()
        {
            try
            {
                Location location = null;
                while (location == null)
                {
                    location = locationQM.getLocation();
                    if (location != null)
                    {
                        UsuarioLocation();
                        break;
                    }
                    await System.Threading.Tasks.Task.Delay(1000);
                }
            }
            catch (Exception ex)
            {

            }

        }


        //permitir click en titulo de actionbar
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // The home arrow returns an empty Poliza with Result.Ok, the same as back.
                this.finish(new Poliza());
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            this.finish(new Poliza());
        }

        /// <summary>
        /// Sends a GPSCHANGE broadcast, then raises LocationEvent. Any exception from the handler
        /// is caught and dropped, including the one raised when no handler is attached.
        /// </summary>
        [BroadcastReceiver(Exported = false)]
        [IntentFilter(new[] { "android.location.PROVIDERS_CHANGED" })]
        public class MyLocalBroadcastGPS : BroadcastReceiver
        {
            public override void OnReceive(Context context, Intent intent)
            {
                context.SendBroadcast(new Intent("GPSCHANGE"));

                bool handled = false;
                try
                {
                    if (!handled)
                    {
                        LocationEvent();
                        handled = true;
                    }

                }
                catch (Exception ex)
                {

                }

            }

            // Declare a delegate type for the event
            public delegate void LocationEventHandler();

            // Declare the event
            public event LocationEventHandler LocationEvent;
        }




    }
}
