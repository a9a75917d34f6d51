/*
 * Two map screens let the user pick a policy (Poliza), place a draggable marker on their position
 * and send an emergency request: one for tow-truck help and one for locksmith service. The two
 * classes differ only in the selector action value, the result key they read and the emergency
 * type they send. Location is read in OnCreate and again on demand, the map is attached in
 * OnViewCreated, and OnMapReady draws the marker whose coordinates reportar later sends. A picked
 * policy arrives as a JSON string in plz through OnActivityResult and is turned into poliza in
 * OnResume. MapaListo turns true once the map has finished loading, and noLat is cleared by
 * calibrarPosicion so the next OnResume retries the location; a marker within 1e-8 of zero on both
 * axes counts as having no location.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android;
using Android.Locations;
using Java.Util;
using Newtonsoft.Json;
using Android.Preferences;
using Android.Provider;
using DormeVel.Servicios;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.Modelo.Configuracion;
using Plugin.Connectivity;
using Android.Gms.Maps.Model;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;

// Se usa en Interfaz asistencia.axml (asistencia gruas y cerrajero)
namespace DormeVel.Droid
{
    /// <summary>
    /// Tow-truck screen. It implements both map callbacks itself, so GetMapAsync(this) and
    /// SetOnMapLoadedCallback(this) deliver OnMapReady and OnMapLoaded to this fragment.
    /// </summary>
    public class AsistenciaGrua : Fragment, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback
        {
            /// <summary>
            /// Last coordinates read by UsuarioLocation. They stay 0 until a location is obtained,
            /// and OnMapReady builds the first marker from them, so a failed read yields a marker
            /// at (0, 0).
            /// </summary>
            public double UsuarioLatitude = 0;
            public double UsuarioLonguitude = 0;
            private Poliza poliza;
            Button BtnSeleccionPoliza;
            View view;
            /// <summary>
            /// Point that will be reported. It is replaced by OnMapReady, by UsuarioLocation once
            /// the map exists, and by each marker drag. reportar, calibrarPosicion and OnResume
            /// read it, so they expect OnMapReady to have set it first.
            /// </summary>
            LatLng marker;
            Button BtnPosicion;
            Button BtnReportar;
            Intent intent;
            Validaciones validaciones;
            /// <summary>
            /// JSON of the policy chosen in the selector. OnActivityResult sets it, and OnResume
            /// consumes it and then clears it.
            /// </summary>
            public string plz;
            /// <summary>
            /// Only OnMapLoaded sets MapaListo. A false noLat means calibrarPosicion requested a
            /// location, so the next OnResume should read it again and refresh the buttons.
            /// </summary>
            bool MapaListo = false, noLat = true;
            /// <summary>
            /// Last map instance handed to OnMapReady, which compares against it to spot a rebuilt
            /// map.
            /// </summary>
            GoogleMap googleMap;
        /// <summary>
        /// Drops the selected policy and the inflated view when the view is torn down, so a
        /// selection has to be made again on return.
        /// </summary>
        public override void OnDestroyView()
        {
            poliza = null;
            view = null;
            GC.Collect();
            base.OnDestroyView();
        }

        /// <summary>
        /// On create.
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // validaciones must exist before UsuarioLocation, which asks it for the position. The
            // map is not ready yet at this point, so only the coordinate fields get filled.
            validaciones = new Validaciones(Activity);
            UsuarioLocation();
        }

        /// <summary>
        /// On create view.
        /// </summary>
        /// <returns>The create view.</returns>
        /// <param name="inflater">Inflater.</param>
        /// <param name="container">Container.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.asistencia, container, false);
            BtnSeleccionPoliza = view.FindViewById<Button>(Resource.Id.BtnSeleccionPoliza);
            BtnSeleccionPoliza.Click += delegate
            {
                // On a false result from validacionPoliza, the selector is not opened.
                if (!validaciones.validacionPoliza())
                {
                    return;
                }

                intent = new Intent(Activity, typeof(PolizaSeleccionar));
                // The selector is started with the action value "asistenciaGrua" and request code
                // 1, and its answer arrives in OnActivityResult.
                intent.PutExtra("accion", "asistenciaGrua");
                StartActivityForResult(intent, 1);
            };

            BtnReportar = view.FindViewById<Button>(Resource.Id.BtnReportar);
            BtnReportar.Click += delegate
            {
                reportar();
            };

            BtnPosicion = view.FindViewById<Button>(Resource.Id.BtnPosicion);
            BtnPosicion.Click += delegate
            {
                calibrarPosicion();
            };

            return view;
        }

        /// <summary>
        /// On view created.
        /// </summary>
        /// <param name="view">View.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            var childFragmentManager = ChildFragmentManager; 
            // Reuses a map fragment already placed under mapFragment, by the layout or an earlier
            // transaction, and creates and adds one only when none is found.
            var supportMapFragment = (SupportMapFragment)(childFragmentManager.FindFragmentById(Resource.Id.mapFragment));
            if (supportMapFragment == null)
            {
                supportMapFragment = new SupportMapFragment();
                var transaction = childFragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.mapFragment, supportMapFragment, "mapFragment");
                transaction.Commit();
                // Applies the queued add right away instead of leaving it pending.
                childFragmentManager.ExecutePendingTransactions();
            }
            // The map is delivered later to OnMapReady on this fragment.
            supportMapFragment.GetMapAsync(this);
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Reportar.
        /// </summary>
        private async void reportar()
        {
            // When validaciones() is false, the method returns before any dialog is shown or
            // anything is sent.
            if (!validaciones.validaciones())
            {
                return;
            }

            if (poliza == null)
            {
                new Alert().Aviso("Por favor seleccione una póliza", Activity).Show();
                return;
            }

            // The loading dialog is dismissed on every path below: after a success and in both
            // catch blocks.
            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                // This is the push token saved by RegistrationIntentService.Savetoken under the
                // same key. An empty string is sent if no token was ever stored.
                string pusk_token = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString("pusk_token", "");

                // Obtiene el ID del dispositivo
                string devideId = Settings.Secure.GetString(Activity.ContentResolver, Settings.Secure.AndroidId);

                // The phone number comes from configuration kept in the app's personal folder.
                TelefonoConf telConf = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                Telefono tel = telConf.obtener_telefono();

                Emergencias objEmergencias = new Emergencias();
                RegistroEmergenciaRestRequest data = new RegistroEmergenciaRestRequest();
                data.poliza = poliza.Numero;
                data.inciso = poliza.Inciso;
                // double.ToString follows the current culture, so a decimal comma is turned into a
                // dot; for example -99,1332 becomes "-99.1332". The values come from the last
                // placed or dragged marker.
                data.latitud = marker.Latitude.ToString().Replace(",", ".");
                data.longitud = marker.Longitude.ToString().Replace(",", ".");
                data.telefono = tel.NoTelefono;
                data.pushToken = pusk_token;
                data.tipoDispositivo = TipoDispositivoEnum.ANDROID;
                data.tipoEmergencia = TipoEmergenciaEnum.ASISTENCIA_GRUAS;
                data.agente = "";
                data.uuid = devideId;

                // Awaited so that a failed request lands in the catch blocks and the success alert
                // is not shown.
                await objEmergencias.registrarEmergenciaAsistencia(data);

                await progress.Dismiss();

                new Alert().Aviso("Se ha enviado la solicitud de emergencia correctamente", Activity).Show();
            }
            catch (ServiceException se)
            {
                // A ServiceException shows its own message, while any other exception gets the
                // generic text in the next block.
                await progress.Dismiss();

                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception e) 
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO("enviar la emergencia"), Activity).Show();
            }
        }

        /// <summary>
        /// Ons the activity result.
        /// </summary>
        /// <param name="requestCode">Request code.</param>
        /// <param name="resultCode">Result code.</param>
        /// <param name="data">Data.</param>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Neither requestCode nor resultCode is checked, so the extra is read whatever the
            // outcome. For fragments this runs before OnResume, which turns plz into a policy.
            base.OnActivityResult(requestCode, resultCode, data);
            plz = data.GetStringExtra("polizaAsistenciaGrua");
        }

        public override void OnResume()
        {
            // The selection is cleared on every resume and rebuilt only from a freshly returned
            // plz. Coming back to the screen without picking again therefore leaves no policy and
            // the default button text.
            poliza = null;
            BtnSeleccionPoliza.Text = "SELECCIONAR PÓLIZA";
            if (plz != null && plz != "")
            {
                poliza = JsonConvert.DeserializeObject<Poliza>(plz);
                BtnSeleccionPoliza.Text = poliza.Alias;
                // Cleared so that a later resume does not apply the same selection again.
                plz = null;
            }
            // Second half of calibrarPosicion: after it has set noLat to false, returning to this
            // screen reads the location again. It then swaps to the report button if the marker is
            // now away from (0, 0) and the map has loaded.
            if (noLat == false)
            {
                UsuarioLocation();
                if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                    BtnReportar.Visibility = Android.Views.ViewStates.Visible;
                }
                noLat = true;
            }
            base.OnResume();            
        }

        /// <summary>
        /// On map ready.
        /// </summary>
        /// <param name="googleMap">Google map.</param>
        public async void OnMapReady(GoogleMap googleMap)
        {
            // A different instance means the map view was rebuilt, so the map is cleared and the
            // marker and drag handler are set up on the new map.
            bool mapaNuevo = this.googleMap != googleMap;
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);
            if (marker == null || mapaNuevo)
            {
                googleMap.Clear();
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.AddMarker(new MarkerOptions().SetTitle("Mi posición").SetPosition(marker).Draggable(true));
                // Dragging the marker updates marker, which is what reportar sends, and the camera
                // recentres at zoom 16 on the drop point.
                googleMap.MarkerDragEnd += (sender, e) =>
                {
                    double latitude = e.Marker.Position.Latitude;
                    double longitude = e.Marker.Position.Longitude;

                    marker = new LatLng(latitude, longitude);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                };
            }

            // Waits one second to give OnMapLoaded a chance to set MapaListo before the check
            // below.
            await Task.Delay(1000);
            // Shows the locate button and hides the report button when the map has not loaded yet
            // or the marker still sits at (0, 0). Otherwise the visibilities are left as they are.
            if ((Math.Abs(marker.Latitude) < 0.00000001 && Math.Abs(marker.Longitude) < 0.00000001) || MapaListo == false)
            {
                BtnPosicion.Visibility = Android.Views.ViewStates.Visible;
                BtnReportar.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// ons the map loaded.
        /// </summary>
        public void OnMapLoaded()
        {
            // The only place MapaListo changes; nothing sets it back to false.
            MapaListo = true;
        }

        private void UsuarioLocation()
        {
            // A null location leaves the fields and the marker unchanged.
            Location geolocation = validaciones.ubicacion();
            if (geolocation == null)
            {
                return;
            }

            UsuarioLatitude = geolocation.Latitude;
            UsuarioLonguitude = geolocation.Longitude;
            // If a map is already shown, a new draggable marker is added at the fresh position and
            // becomes the reported point. Before the map exists only the fields are updated, and
            // OnMapReady uses them later.
            if (googleMap != null)
            {
                marker = null;
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.AddMarker(new MarkerOptions().SetTitle("Mi posición").SetPosition(marker).Draggable(true));
            }

        }

        private void calibrarPosicion()
        {

            // Locate path when both axes are near zero or the map has not loaded. Example: a
            // marker at lat 19.4, lon 0 on a loaded map matches neither branch, because the first
            // needs both axes near zero and the second needs both away from zero.
            if ((Math.Abs(marker.Latitude) < 0.00000001 && Math.Abs(marker.Longitude) < 0.00000001) || MapaListo == false)
            {
                // The internet and GPS checks come first, and if either fails the method returns
                // with noLat untouched.
                if (!validaciones.existeInternet())
                {
                    return;
                }
                else if (!validaciones.gpsHabilitado())
                {
                    return;
                }
                // Records that a location was requested, so OnResume retries it when the user
                // comes back.
                noLat = false;
                UsuarioLocation();
                if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                    BtnReportar.Visibility = Android.Views.ViewStates.Visible;
                }
                // This alert is shown even when a location was obtained, because the report button
                // also needs a loaded map.
                if (MapaListo == false)
                {
                    new Alert().Aviso("No se puede iniciar el mapa, favor de validar su conexión a internet", Activity).Show();
                }
                return;
            }
            else if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
            {
                // Map loaded and marker set: the method only swaps to the report button.
                BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                BtnReportar.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// Locksmith screen with the same lifecycle, flags and button logic as AsistenciaGrua.
    /// </summary>
    public class AsistenciaCerrajero : Fragment, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback
    {
        public double UsuarioLatitude = 0;
        public double UsuarioLonguitude = 0;
        private Poliza poliza;

        Button BtnSeleccionPoliza;
        View view;
        LatLng marker;
        Button BtnPosicion;
        Button BtnReportar;
        Intent intent;
        Validaciones validaciones;
        public string plz;
        bool MapaListo = false, noLat = true;
        GoogleMap googleMap;
        /// <summary>
        /// As in the tow-truck screen, the policy and view are dropped with the view.
        /// </summary>
        public override void OnDestroyView()
        {
            poliza = null;
            view = null;
            GC.Collect();
            base.OnDestroyView();
        }

        /// <summary>
        /// On create.
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            validaciones = new Validaciones(Activity);
            UsuarioLocation();
        }

        /// <summary>
        /// On create view.
        /// </summary>
        /// <returns>The create view.</returns>
        /// <param name="inflater">Inflater.</param>
        /// <param name="container">Container.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.asistencia, container, false);
            BtnSeleccionPoliza = view.FindViewById<Button>(Resource.Id.BtnSeleccionPoliza);
            BtnSeleccionPoliza.Click += delegate
            {
                if (!validaciones.validacionPoliza())
                {
                    return;
                }

                intent = new Intent(Activity, typeof(PolizaSeleccionar));
                // Selector action for this screen. The result is read back under
                // "polizaAsistenciaCerrajero" in OnActivityResult.
                intent.PutExtra("accion", "asistenciaCerrajero");
                StartActivityForResult(intent, 1);
            };

            BtnReportar = view.FindViewById<Button>(Resource.Id.BtnReportar);
            BtnReportar.Click += delegate
            {
                reportar();
            };

            BtnPosicion = view.FindViewById<Button>(Resource.Id.BtnPosicion);
            BtnPosicion.Click += delegate
            {
                calibrarPosicion();
            };

            return view;
        }
                

            /// <summary>
            /// On view created.
            /// </summary>
            /// <param name="view">View.</param>
            /// <param name="savedInstanceState">Saved instance state.</param>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            var childFragmentManager = ChildFragmentManager;
            var supportMapFragment = (SupportMapFragment)(childFragmentManager.FindFragmentById(Resource.Id.mapFragment));
            if (supportMapFragment == null)
            {
                supportMapFragment = new SupportMapFragment();
                var transaction = childFragmentManager.BeginTransaction();
                transaction.Add(Resource.Id.mapFragment, supportMapFragment, "mapFragment");
                transaction.Commit();
                childFragmentManager.ExecutePendingTransactions();
            }
            supportMapFragment.GetMapAsync(this);
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// Reportar.
        /// </summary>
        private async void reportar()
        {
            if (!validaciones.validaciones())
            {
                return;
            }

            if (poliza == null)
            {
                new Alert().Aviso("Por favor seleccione una póliza", Activity).Show();
                return;
            }

            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                string pusk_token = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString("pusk_token", "");

                // Obtiene el ID del dispositivo
                string devideId = Settings.Secure.GetString(Activity.ContentResolver, Settings.Secure.AndroidId);

                TelefonoConf telConf = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                Telefono tel = telConf.obtener_telefono();

                Emergencias objEmergencias = new Emergencias();
                RegistroEmergenciaRestRequest data = new RegistroEmergenciaRestRequest();
                data.poliza = poliza.Numero;
                data.inciso = poliza.Inciso;
                // Same culture handling as the tow-truck screen: a decimal comma becomes a dot
                // before sending.
                data.latitud = marker.Latitude.ToString().Replace(",", ".");
                data.longitud = marker.Longitude.ToString().Replace(",", ".");
                data.telefono = tel.NoTelefono;
                data.pushToken = pusk_token;
                data.tipoDispositivo = TipoDispositivoEnum.ANDROID;
                // The only request field whose value differs from the tow-truck screen.
                data.tipoEmergencia = TipoEmergenciaEnum.SERVICIO_CERRAJERO;
                data.agente = "";
                data.uuid = devideId;

                await objEmergencias.registrarEmergenciaAsistencia(data);

                await progress.Dismiss();

                new Alert().Aviso("Se ha enviado la solicitud de emergencia correctamente", Activity).Show();
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();

                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO("enviar la emergencia"), Activity).Show();
            }
        }

        /// <summary>
        /// Ons the activity result.
        /// </summary>
        /// <param name="requestCode">Request code.</param>
        /// <param name="resultCode">Result code.</param>
        /// <param name="data">Data.</param>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // If this extra is absent, GetStringExtra gives null, and OnResume then keeps no
            // policy.
            plz = data.GetStringExtra("polizaAsistenciaCerrajero");
        }

        public override void OnResume()
        {
            // Reset on every resume, as in the tow-truck screen; only a newly returned plz
            // restores a selection.
            poliza = null;
            BtnSeleccionPoliza.Text = "SELECCIONAR PÓLIZA";
            if (plz != null && plz != "")
            {

                poliza = JsonConvert.DeserializeObject<Poliza>(plz);

                BtnSeleccionPoliza.Text = poliza.Alias;

                plz = null;
            }

            if (noLat == false)
            {
                UsuarioLocation();
                if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                    BtnReportar.Visibility = Android.Views.ViewStates.Visible;
                }
                noLat = true;
            }
            base.OnResume();
        }

        /// <summary>
        /// On map ready.
        /// </summary>
        /// <param name="googleMap">Google map.</param>
        public async void OnMapReady(GoogleMap googleMap)
        {
            // A new map instance gets a fresh marker and its own drag handler.
            bool mapaNuevo = this.googleMap != googleMap;
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);
            if (marker == null || mapaNuevo)
            {
                googleMap.Clear();
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.AddMarker(new MarkerOptions().SetTitle("Mi posición").SetPosition(marker).Draggable(true));
                googleMap.MarkerDragEnd += (sender, e) =>
                {
                    double latitude = e.Marker.Position.Latitude;
                    double longitude = e.Marker.Position.Longitude;

                    marker = new LatLng(latitude, longitude);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                };
            }

            // A one-second pause lets OnMapLoaded run before the visibility check.
            await Task.Delay(1000);
            if ((Math.Abs(marker.Latitude) < 0.00000001 && Math.Abs(marker.Longitude) < 0.00000001) || MapaListo == false)
            {
                BtnPosicion.Visibility = Android.Views.ViewStates.Visible;
                BtnReportar.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// ons the map loaded.
        /// </summary>
        public void OnMapLoaded()
        {
            MapaListo = true;
        }
        
        private void UsuarioLocation()
        {
            Location geolocation = validaciones.ubicacion();
            if (geolocation == null)
            {
                return;
            }

            UsuarioLatitude = geolocation.Latitude;
            UsuarioLonguitude = geolocation.Longitude;
            if (googleMap != null)
            {
                marker = null;
                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.AddMarker(new MarkerOptions().SetTitle("Mi posición").SetPosition(marker).Draggable(true));
            }

        }
        private void calibrarPosicion()
        {

            // A near-zero marker or an unloaded map goes to the locate path, while a set marker on
            // a loaded map just swaps the buttons.
            if ((Math.Abs(marker.Latitude) < 0.00000001 && Math.Abs(marker.Longitude) < 0.00000001) || MapaListo == false)
            {
                if (!validaciones.existeInternet())
                {
                    return;
                }
                else if (!validaciones.gpsHabilitado())
                {
                    return;
                }
                // Read by OnResume to retry the location after the user returns.
                noLat = false;
                UsuarioLocation();
                if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
                {
                    BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                    BtnReportar.Visibility = Android.Views.ViewStates.Visible;
                }
                if (MapaListo == false)
                {
                    new Alert().Aviso("No se puede iniciar el mapa, favor de validar su conexión a internet", Activity).Show();
                }
                return;
            }
            else if (Math.Abs(marker.Latitude) > 0.00000001 && Math.Abs(marker.Longitude) > 0.00000001 && MapaListo == true)
            {
                BtnPosicion.Visibility = Android.Views.ViewStates.Gone;
                BtnReportar.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }
}
