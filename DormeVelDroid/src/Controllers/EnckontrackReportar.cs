/*
 * Lets the user report an assistance emergency at a point chosen on a Google map, for a policy
 * picked in another screen. The camera target is kept in marker by OnMapReady's handler and
 * OnCameraChange, and that target becomes the reported coordinates. The policy comes back from
 * PolizaSeleccionar as JSON in plz, and OnResume turns it into poliza. BtnPosicion
 * (calibrarPosicion) must succeed before BtnReportar is shown: it needs a non-zero position and a
 * loaded map, the latter signalled by OnMapLoaded through MapaListo. reportar then validates the
 * input and sends the request.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using Newtonsoft.Json;
using DormeVel.Droid.Controllers;
using DormeVel.Droid.Utils;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.Servicios;
using DormeVel.ResX;

using Location = Android.Locations.Location;

namespace DormeVel.Droid.Controllers
{
    public class EnckontrackReportar : AndroidX.Fragment.App.Fragment, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnCameraChangeListener
    {
        /// <summary>
        /// Last device position from validaciones.ubicacion(). It stays 0 until a location is
        /// obtained, and a null location leaves the previous value.
        /// </summary>
        public double UsuarioLatitude;
        public double UsuarioLonguitude;

        private Poliza poliza;

        Button BtnSeleccionPoliza;
        View view;
        /// <summary>
        /// Current camera target, not necessarily the device position. It is null until the map is
        /// first set up.
        /// </summary>
        LatLng marker;
        Button BtnPosicion, BtnReportar;
        Intent intent;
        Validaciones validaciones;
        Google.Android.Material.FloatingActionButton.FloatingActionButton AsistenciaMiPosicion;
        TextView txtUbicacion;
        ImageView asistencia_pin;

        /// <summary>
        /// Selected policy JSON received in OnActivityResult. OnResume deserializes it once and
        /// then clears it.
        /// </summary>
        public string plz;

        /// <summary>
        /// Set only by OnMapLoaded. It gates the report button and makes calibrarPosicion show a
        /// "no map" alert while still false.
        /// </summary>
        private bool MapaListo = false;
        private GoogleMap googleMap;

        public ScaleGestureDetector scaleGestureDetector;
        /// <summary>
        /// Set false only by calibrarPosicion, so the next OnResume refreshes the location once and
        /// then sets it back to true.
        /// </summary>
        private bool noLat = true;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            validaciones = new Validaciones(Activity);
            // Fetches the location before any map exists, so OnMapReady can center on it right
            // away.
            UsuarioLocation();
        }

        public override void OnDestroyView()
        {
            poliza = null;
            view = null;
            base.OnDestroyView();
            GC.Collect();
        }

        public GoogleMap getMap()
        {
            return googleMap;
        }

        public LatLng GetLatLng()
        {
            return marker;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.telvanex_reportar, container, false);
            }
            view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Gone;
            txtUbicacion = (TextView)view.FindViewById(Resource.Id.asistencia_descUbicacion);
            asistencia_pin = (ImageView)view.FindViewById(Resource.Id.asistencia_pin);
            BtnSeleccionPoliza = (Button)view.FindViewById(Resource.Id.BtnSelecionPoliza);
            BtnSeleccionPoliza.Click += (b, e) =>
            {
                // When validation fails, an Intent is created but nothing is started. Otherwise
                // the selector opens with action "robo" and request code 1.
                bool noPoliza = validaciones.validacionPoliza();
                if (!noPoliza)
                {
                    intent = new Intent(Activity, typeof(PolizaSeleccionar));
                }
                else
                {
                    intent = new Intent(Activity, typeof(PolizaSeleccionar));
                    intent.PutExtra("accion", "robo");
                    StartActivityForResult(intent, 1);
                }
            };
            BtnReportar = (Button)view.FindViewById(Resource.Id.BtnReportar);
            BtnReportar.Text = RecursosApp.Reportar;
            BtnReportar.Click += (b, e) =>
            {
                reportar();
            };
            BtnPosicion = (Button)view.FindViewById(Resource.Id.BtnPosicion);
            BtnPosicion.Click += (b, e) =>
            {
                calibrarPosicion();
            };
            AsistenciaMiPosicion = (Google.Android.Material.FloatingActionButton.FloatingActionButton)view.FindViewById(Resource.Id.asistencia_miPosicion);
            AsistenciaMiPosicion.Click += (sender, e) =>
            {
                UsuarioLocation();
            };
            txtUbicacion.Text = RecursosApp.AVPIN;
            asistencia_pin.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.asistenciapin, 80, 80));
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Reuses the map fragment if the child manager already has one. Otherwise it adds one
            // and runs the transaction at once, so the fragment is attached before GetMapAsync is
            // called on it.
            var fm = ChildFragmentManager;
            var m = (SupportMapFragment)fm.FindFragmentById(Resource.Id.map);

            if (m == null)
            {
                m = new SupportMapFragment();
                var ft = fm.BeginTransaction();
                ft.Add(Resource.Id.map, m, "mapFragment");
                ft.Commit();
                fm.ExecutePendingTransactions();
            }

            m.GetMapAsync(this);
            base.OnViewCreated(view, savedInstanceState);
        }

        private async void reportar()
        {
            // Both checks must pass before anything is sent: the general validations and a
            // selected policy.
            bool validacionesBool = validaciones.validaciones();
            if (!validacionesBool)
            {
                return;
            }
            if (poliza == null)
            {
                new Alert().Aviso(RecursosApp.SeleccionarPoliza, Activity).Show();
                return;
            }
            var progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                // The push token is read from default shared preferences under the key
                // "pusk_token". It falls back to an empty string when the key is absent.
                string firebaseToken = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString("pusk_token", "");

                string android_id = Settings.Secure.GetString(Activity.ContentResolver, Settings.Secure.AndroidId);

                DB.Entities.Telefono Telefono = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefono();

                Servicios.Emergencias serviciosEmergencias = new Servicios.Emergencias();
                //Siempre se invoca el método Registrar Emergencia de Asistencia
                var datos = new RegistroEmergenciaRestRequest();
                datos.poliza = poliza.Numero;
                datos.inciso = poliza.Inciso;
                // Coordinates are stringified with the current culture, and commas are replaced by
                // dots. For example, a culture that prints 19,4326 sends "19.4326".
                datos.latitud = marker.Latitude.ToString().Replace(",", ".");
                datos.longitud = marker.Longitude.ToString().Replace(",", ".");
                datos.telefono = Telefono.NoTelefono;
                datos.pushToken = firebaseToken;
                datos.tipoDispositivo = TipoDispositivoEnum.ANDROID;
                datos.tipoEmergencia = TipoEmergenciaEnum.ASISTENCIA;
                datos.agente = "";
                datos.uuid = android_id;
                // Awaited before the success alert, so the confirmation appears only after the
                // service call returns without throwing.
                await serviciosEmergencias.registrarEmergenciaAsistencia(datos);
                await progress.Dismiss();
                new Alert().Aviso(RecursosApp.MensajeEmergenciaRealizada, Activity).Show();
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeRealizarEmergencia), Activity).Show();
            }
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Android delivers the result before OnResume runs, so the stored JSON is picked up on
            // that resume.
            plz = data.GetStringExtra("enckontrackRobo");
        }

        public override void OnResume()
        {
            // The selection is reset on every resume. It survives only when a fresh result just
            // arrived in plz, so returning from any other screen requires picking again.
            poliza = null;
            BtnSeleccionPoliza.Text = RecursosApp.SeleccionarPoliza.ToUpper();
            if (!String.IsNullOrEmpty(plz))
            {
                poliza = JsonConvert.DeserializeObject<Poliza>(plz);
                BtnSeleccionPoliza.Text = poliza.Alias;
                plz = null;
            }

            if (!noLat)
            {
                UsuarioLocation();
                // The report button is revealed only when both coordinates are non-zero (beyond
                // 1e-8) and the map has finished loading. This is the same rule calibrarPosicion
                // applies.
                if (marker != null && Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = ViewStates.Gone;
                    BtnReportar.Visibility = ViewStates.Visible;
                }
                noLat = true;
            }

            base.OnResume();
        }

        public async void OnMapReady(GoogleMap googleMap)
        {
            // A different GoogleMap instance from the one stored forces full setup again, even if
            // marker is already set.
            bool mapaNuevo = this.googleMap != googleMap;
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);
            // Map setup runs once per map instance; while marker is set, later callbacks on the
            // same map only store the map reference.
            if (marker == null || mapaNuevo)
            {
                googleMap.Clear();
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                // Centers on the last known user position at zoom 16. If no location has been
                // obtained yet, that position is (0, 0).
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.SetOnCameraChangeListener(this);
                // Together with OnCameraChange, this keeps marker equal to the camera target as
                // the user pans, so the report uses the map center rather than the GPS fix.
                googleMap.CameraChange += delegate (object sender, GoogleMap.CameraChangeEventArgs e)
                {
                    marker = e.Position.Target;
                };
                ScaleGestureListener scaleGestureListener = new ScaleGestureListener(googleMap);
                scaleGestureDetector = new ScaleGestureDetector(Activity, scaleGestureListener);
            }


        }

        #region IOnCameraChangeListener implementation

        public void OnCameraChange(CameraPosition position)
        {
            // Stores the new camera target as the point that will be reported.
            marker = position.Target;
        }

        #endregion

        #region IOnMapLoadedCallback implementation
        public void OnMapLoaded()
        {
            MapaListo = true;
        }
        #endregion

        /// <summary>
        /// Does nothing when no location is available. When the map exists, it recenters the camera
        /// on the fix at zoom 16, and the camera handlers then update marker again.
        /// </summary>
        private void UsuarioLocation()
        {
            var Location = validaciones.ubicacion();
            if (Location == null)
            {
                return;
            }
            UsuarioLatitude = Location.Latitude;
            UsuarioLonguitude = Location.Longitude;
            if (googleMap != null)
            {
                marker = null;
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
            }
        }

        private void calibrarPosicion()
        {
            // && binds tighter than ||, so this branch runs when marker is null, when both
            // coordinates are near zero, or when the map has not loaded. For example, marker (0,
            // 0) enters it, while (19.4, 0) skips it and then fails the check below, so nothing
            // changes.
            if (marker == null || Math.Abs(marker.Latitude) < 0.00000001 && Math.Abs(marker.Longitude) < 0.00000001 || MapaListo==false)
            {
                bool isOnline = validaciones.existeInternet();
                if (!isOnline)
                {
                    return;
                }
                bool isGPS = validaciones.gpsHabilitado();
                if (!isGPS)
                {
                    return;
                }
                // Internet and GPS must both be available first. Clearing noLat makes the next
                // OnResume retry the location.
                noLat = false;
                UsuarioLocation();
                if (marker != null && Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = ViewStates.Gone;
                    BtnReportar.Visibility = ViewStates.Visible;
                }

                if (MapaListo == false)
                {
                    new Alert().Aviso(RecursosApp.MensajeNoMapa, Activity).Show();
                }
                return;
            }

            if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
            {
                BtnPosicion.Visibility = ViewStates.Gone;
                BtnReportar.Visibility = ViewStates.Visible;
            }
        }
    }
}
