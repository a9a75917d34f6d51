/*
 * Lets the user pick a collision location on a Google Map, choose a policy and report the
 * collision. OnCreate wires the views, starts location services, registers a receiver for
 * location-provider changes and requests the map asynchronously. UsuarioLocation checks permission
 * and provider state, polls for a fix if needed and recenters the map, while camera callbacks keep
 * latlng equal to the camera target. reportar reverse-geocodes that point and launches
 * ColisionAutomatica with the serialized policy and coordinates. The chosen policy comes back
 * through OnActivityResult into plz and is parsed in OnResume, and finish returns the report
 * result to the caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Runtime;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using System.Net.Http;
using Android.Widget;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Android.Text;
using Java.Util;
using DormeVel.Modelo;
using DormeVel.ResX;
using DormeVel.Servicios;
using Java.Lang;
using Android.Locations;
using Android.Provider;
using Newtonsoft.Json;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Graphics.Drawable;
using Android.Gms.Common.Apis;
using AndroidX.LocalBroadcastManager.Content;
using DormeVel.Modelo.Configuracion;
using DormeVel.Modelo.Validacion;
using DormeVel.Droid.Utils;
using DormeVel.Rest;
using DormeVel.Servicios.Configuracion;

namespace DormeVel.Droid.Controllers
{
     [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Colision : AppCompatActivity, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnCameraChangeListener
    {
        /// <summary>
        /// Last known user coordinates, written by UsuarioLocation and used by OnMapReady for the
        /// first camera position.
        /// </summary>
        public double UsuarioLatitude;
        public double UsuarioLonguitude;
        /// <summary>
        /// Rebuilt on every OnResume from plz, so it is null unless a policy was just chosen.
        /// </summary>
        private Poliza poliza;
        private Button BtnSeleccionPoliza;
        /// <summary>
        /// Camera target of the map, updated on every camera change and read by reportar,
        /// mostrarDireccion and finish.
        /// </summary>
        private LatLng latlng;
        private Button BtnReportar;
        private Intent intent;
        /// <summary>
        /// Request code for ColisionAutomatica, kept apart from code 1 used for policy selection so
        /// OnActivityResult can tell the two results apart.
        /// </summary>
        private int colisionCode = 3;
        private Validaciones validaciones;
        private FloatingActionButton AsistenciaMiPosicion;
        private TextView txtUbicacion;
        private TextView TextViewValidation;
        private ImageView asistencia_pin;
        private PolizaConf poliza_config;
        private MyLocalBroadcastGPS gpsLocationReceiver;
        private RelativeLayout relativeMapConteiner, relativeProgress;
        private int idIdioma;
        public LocationQM locationQM;
        private SupportMapFragment mapFragment;
        private bool MapaListo;
        public ScaleGestureDetector scaleGestureDetector;
        private GoogleMap googleMap;
        /// <summary>
        /// JSON of the policy returned by the selector, handed from OnActivityResult to OnResume
        /// and cleared once parsed.
        /// </summary>
        public string plz;


        protected override void OnDestroy()
        {
            base.OnDestroy();
            poliza = null;
            // Pairs with the RegisterReceiver call in OnCreate.
            UnregisterReceiver(gpsLocationReceiver);
            System.GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Colision;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Colision);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Defaults to 0 when the caller sends no language extra.
            idIdioma = Intent.GetIntExtra("idIdioma", 0);
            validaciones = new Validaciones(this);
            locationQM = new LocationQM(this);
            // Initialised before UsuarioLocation below first asks locationQM for a location.
            locationQM.initLocation();
            BtnSeleccionPoliza = (Button)this.FindViewById(Resource.Id.BtnSeleccionPoliza);
            AsistenciaMiPosicion = (FloatingActionButton)this.FindViewById(Resource.Id.AsistenciaMiUbicacion);
            txtUbicacion = (TextView)this.FindViewById(Resource.Id.txtUbicacion);
            asistencia_pin = (ImageView)this.FindViewById(Resource.Id.asistencia_pin);
            TextViewValidation = (TextView)this.FindViewById(Resource.Id.textViewValidation);
            relativeMapConteiner = (RelativeLayout)this.FindViewById(Resource.Id.relativeLayoutMapContainer);
            relativeProgress = (RelativeLayout)this.FindViewById(Resource.Id.relativeLayoutProgressMain);
            // The pin image is decoded to 80 by 80 before it is set.
            asistencia_pin.SetImageBitmap(new ResizeImage()
                   .decodeImageBitmapFromResource(Resources, Resource.Drawable.PinAmarillo, 80, 80));
            BtnReportar = (Button)this.FindViewById(Resource.Id.btnReportar);
            // Runs before the map exists; googleMap is still null, so only the coordinates are
            // stored and OnMapReady uses them.
            UsuarioLocation();

            gpsLocationReceiver = new MyLocalBroadcastGPS();
            // Every provider-change broadcast reruns the full location check, so turning location
            // on or off updates the screen.
            gpsLocationReceiver.LocationEvent += delegate { UsuarioLocation(); };

            // Registered at runtime for provider changes; the OnReceive handler raises
            // LocationEvent.
            RegisterReceiver(gpsLocationReceiver, new IntentFilter(Android.Locations.LocationManager.ProvidersChangedAction), ReceiverFlags.Exported);
            //inicar mapa
            AndroidX.Fragment.App.FragmentManager mapManager = SupportFragmentManager;
            // Reuses the map fragment already in the layout; otherwise adds one and runs the
            // transaction at once so it is attached before GetMapAsync.
            mapFragment = (SupportMapFragment)mapManager.FindFragmentById(Resource.Id.map);
            if (mapFragment == null)
            {
                mapFragment = new SupportMapFragment();
                AndroidX.Fragment.App.FragmentTransaction mapTransaction = mapManager.BeginTransaction();
                mapTransaction.Add(Resource.Id.map, mapFragment, "mapFragment");
                mapTransaction.Commit();
                mapManager.ExecutePendingTransactions();
            }
            // The map arrives later through OnMapReady; until then googleMap is null.
            mapFragment.GetMapAsync(this);
            txtUbicacion.Text = RecursosApp.AVPIN;
            AsistenciaMiPosicion.Click += delegate { UsuarioLocation(); };

            BtnSeleccionPoliza.Click += delegate
            {
                // Policy validation must pass before the selector opens; its result returns under
                // request code 1.
                if (!validaciones.validacionPoliza()) { return; }
                intent = new Intent(this, typeof(PolizaSeleccionar));
                intent.PutExtra("accion", "colision");
                StartActivityForResult(intent, 1);
            };
            BtnReportar.Text = RecursosApp.ReportarColision;
            BtnReportar.Click += delegate
            {
                reportar();
            };

            // Folder from which PolizaConf reads the saved policies.
            string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            poliza_config = new PolizaConf(folder);

        }

        public GoogleMap getMap()
        {
            return googleMap;
        }
        /// <summary>
        /// async void, so exceptions are not observed by a caller; each early return leaves the
        /// screen as it was.
        /// </summary>
        private async void reportar()
        {
            if (!validaciones.validaciones()) { return; }


            if (poliza == null)
            {
                new Alert().Aviso(RecursosApp.AVValidacionPoliza, this).Show();
                return;
            }

            // A selected policy without a name borrows the name fields of the first saved policy
            // that has one; with saved policies [no name, "Ana"], the second one's fields are
            // copied.
            if (string.IsNullOrEmpty(poliza.Nombre))
            {
                List<Poliza> polizas = poliza_config.obtenerPolizas();
                bool polizaNombreAsignado = false;
                if(polizas.Count > 0)
                {
                    foreach (Poliza poliz in polizas)
                    {
                        if (!string.IsNullOrEmpty(poliz.Nombre))
                        {
                            poliza.Nombre = poliz.Nombre;
                            poliza.APaterno = poliz.APaterno;
                            poliza.AMaterno = poliz.AMaterno;
                            polizaNombreAsignado = true;
                            break;
                        }
                    }
                        
                }

                // When no saved policy has a name, polizaNombreAsign decides whether reporting can
                // continue.
                if (!polizaNombreAsignado)
                {
                    if (!validaciones.polizaNombreAsign(poliza)) { return; }
                }

            }

            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            Geocode geo = new Geocode();
            // Commas are replaced with dots so locales with a decimal comma still send "19.43"
            // rather than "19,43" to the geocoder.
            string direccion = await geo.Direccion(latlng.Latitude.ToString().Replace(",", "."), latlng.Longitude.ToString().Replace(",", "."));
            // An empty reply is reported as a geocoding failure, and the loading dialog is closed
            // before returning.
            if (string.IsNullOrEmpty(direccion))
            {
                new Alert().Aviso(RecursosApp.AVValGoogleGeo, this).Show();
                await progress.Dismiss();
                return;
            }

            // The literal reply "no" is reported with the AVValMexico message instead.
            if(direccion.Equals("no"))
            {
                new Alert().Aviso(RecursosApp.AVValMexico, this).Show();
                await progress.Dismiss();
                return;
            }

            intent = new Intent(this, typeof(ColisionAutomatica));
            // The policy travels as JSON; the coordinates are the current camera target.
            intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
            intent.PutExtra("latitud", latlng.Latitude.ToString());
            intent.PutExtra("longitud", latlng.Longitude.ToString());
            // The result comes back to OnActivityResult under colisionCode.
            StartActivityForResult(intent, colisionCode);
            await progress.Dismiss();
        }

        /// <summary>
        /// Reverse-geocodes the camera target and shows the address in a confirmation dialog, or
        /// the ColisionEDireccion message when no address comes back.
        /// </summary>
        private async void mostrarDireccion()
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            alert.SetTitle(Resource.String.app_name);

            Geocode geo = new Geocode();
            string dir = await geo.Direccion(latlng.Latitude.ToString().Replace(",", "."), latlng.Longitude.ToString().Replace(",", "."));
            if (!string.IsNullOrEmpty(dir))
            {
                Alert alerta = new Alert();
                AndroidX.AppCompat.App.AlertDialog.Builder builder = alerta.personalizable(RecursosApp.Aviso,
                                       RecursosApp.ColisionMsjeConfirmacionUbicacion + " " +
                                       dir + " "
                                       + RecursosApp.ColisionMsjeConfirmacionConfirmacion, this);

                // Both buttons have empty handlers, so pressing either one only closes the dialog.
                builder.SetNegativeButton(RecursosApp.ConfirmacionNo,
                delegate
                {
                });

                builder.SetPositiveButton(RecursosApp.ConfirmacionSi,
                delegate
                {
                });

                alerta.showPersonalizable(builder, 18);
            }
            else
            {
                alert.SetMessage(RecursosApp.ColisionEDireccion);
                alert.SetPositiveButton(RecursosApp.Aceptar,
                delegate
                {
                });
                alert.Show();
            }
            await progress.Dismiss();
        }


        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Returning from the GPS permission flow reruns the location check.
            if (requestCode == validaciones.getPermissiongGPSCode())
            {
                UsuarioLocation();
            }
            else if (requestCode == 1)
            {
                    // Only stored here; OnResume runs after this callback and parses it into
                    // poliza.
                    plz = data.GetStringExtra("polizaColision");
            }
            else if (requestCode == colisionCode)
            {
                // The report result carries both the claim and the service response as JSON
                // strings.
                string respuesta = data.GetStringExtra("respuestaAVQ");
                DormeVel.Rest.Modelo.Poliza.Siniestro siniestro = JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.Poliza.Siniestro>(data.GetStringExtra("siniestroAVQ"));
                DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ response = JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ>(respuesta);
                // A claim without a policy keeps the user on this screen instead of returning a
                // result.
                if (string.IsNullOrEmpty(siniestro.poliza))
                {
                    return;
                }
                finish(siniestro, response);

            }
        }

        /// <summary>
        /// Re-serializes the result and adds the camera target, then returns Result.Ok. Up and Back
        /// also come through here with empty objects, so callers get Ok either way and must check
        /// the claim's content.
        /// </summary>
        public void finish(DormeVel.Rest.Modelo.Poliza.Siniestro siniestro, DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ response)
        {
            intent = new Intent();
            intent.PutExtra("siniestroAVQ", JsonConvert.SerializeObject(siniestro));
            intent.PutExtra("respuestaAVQ", JsonConvert.SerializeObject(response));
            intent.PutExtra("latitud", latlng.Latitude.ToString());
            intent.PutExtra("longitud", latlng.Longitude.ToString());
            SetResult(Android.App.Result.Ok, intent);
            Finish();
        }

        protected override void OnResume()
        {
            // Cleared on every resume, so returning from any screen other than the policy selector
            // drops the selection and resets the button text.
            poliza = null;
            BtnSeleccionPoliza.Text = RecursosApp.SeleccionarPoliza;
            if (!string.IsNullOrEmpty(plz))
            {
                // After the selector returns, plz holds its JSON; the policy is rebuilt, its alias
                // is shown and plz is cleared so a later resume does not reuse it.
                poliza = JsonConvert.DeserializeObject<Poliza>(plz);
                BtnSeleccionPoliza.Text = poliza.Alias;
                plz = null;
            }

            base.OnResume();
        }

        public async void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);
            // Only the first map setup runs here; UsuarioLocation does not set latlng while the
            // map is null.
            if (latlng == null)
            {
                googleMap.Clear();
                // Starts from the coordinates UsuarioLocation stored, which are 0,0 if no fix has
                // arrived yet.
                latlng = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.UiSettings.TiltGesturesEnabled = false;
                // Zoom 16 is used both here and on later recentering in UsuarioLocation.
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng, 16));
                googleMap.SetOnCameraChangeListener(this);
                // The listener and this event both copy the camera target into latlng, so either
                // path keeps it current.
                googleMap.CameraChange += (sender, e) =>
                {
                    latlng = e.Position.Target;
                };
                ScaleGestureListener scaleListener = new ScaleGestureListener(googleMap);
                scaleGestureDetector = new ScaleGestureDetector(this, scaleListener);
            }
        }

        /// <summary>
        /// Keeps latlng equal to the camera target, the point that reportar geocodes.
        /// </summary>
        public void OnCameraChange(CameraPosition position)
        {
            latlng = position.Target;
        }

        public void OnMapLoaded()
        {
            MapaListo = true;
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up returns through finish with empty objects rather than a bare Finish.
                    finish(new DormeVel.Rest.Modelo.Poliza.Siniestro(), new DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ());
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            finish(new DormeVel.Rest.Modelo.Poliza.Siniestro(), new DormeVel.Rest.Modelo.Asistencia.RespuestaAVQ());
        }

        /// <summary>
        /// Shows exactly one state: the permission message, the provider-disabled message, the
        /// progress view while waiting for a fix, or the map with the report button.
        /// </summary>
        public void UsuarioLocation()
        {
            TextViewValidation.Visibility = ViewStates.Gone;
            BtnReportar.Visibility = ViewStates.Invisible;
            relativeMapConteiner.Visibility = (ViewStates)ViewStates.Visible;
            // The validation text view is passed in so the permission check can write its own
            // message there.
            PermissionVal permissionGPS = validaciones.permissionGps(TextViewValidation);
            if (permissionGPS != PermissionVal.Granted) { 
                TextViewValidation.Visibility = ViewStates.Visible;
                relativeMapConteiner.Visibility = (ViewStates)ViewStates.Invisible;
                return; 
            }
            ProviderVal isPrivider = validaciones.isProviderEnabled();

            if (isPrivider == ProviderVal.Disabled)
            {
                TextViewValidation.Text = RecursosApp.ValidationLocationPermission;
                // Tapping the message opens the system location settings.
                TextViewValidation.Click += delegate
                {
                    intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    StartActivity(intent);

                };
                TextViewValidation.Visibility = ViewStates.Visible;
                relativeMapConteiner.Visibility = (ViewStates)ViewStates.Invisible;
                return;
            }

            Location currentLocation = locationQM.getLocation();

            // The map is swapped for the progress view until a fix is available.
            relativeMapConteiner.Visibility = (ViewStates)ViewStates.Gone;
            relativeProgress.Visibility = (ViewStates)ViewStates.Visible;

            if (currentLocation == null)
            {
                // With no fix yet, listenerThread polls for one.
                RunOnUiThread(listenerThread);
            }
            else
            {
                UsuarioLatitude = currentLocation.Latitude;
                UsuarioLonguitude = currentLocation.Longitude;

                relativeProgress.Visibility = (ViewStates)ViewStates.Gone;
                relativeMapConteiner.Visibility = (ViewStates)ViewStates.Visible;
                TextViewValidation.Visibility = ViewStates.Gone;
                BtnReportar.Visibility = ViewStates.Visible;
                // Recenters only if the map is ready; otherwise OnMapReady uses the stored
                // coordinates.
                if (googleMap != null)
                {
                    latlng = null;
                    latlng = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latlng, 16));
                }
            }
        }

        /// <summary>
        /// Polls every 200 ms until a location is available, then reruns UsuarioLocation, which
        /// takes the fix branch; awaiting the delay frees the UI thread between checks.
        /// </summary>
        private async void listenerThread()
        {
            Location currentLocation = null;
            while (currentLocation == null)
            {
                currentLocation = locationQM.getLocation();
                if (currentLocation != null)
                {
                    UsuarioLocation();
                    break;
                }
                await System.Threading.Tasks.Task.Delay(200);
            }
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return true;
        }

        /// <summary>
        /// Forwards each provider-change broadcast to the activity through LocationEvent.
        /// </summary>
        [BroadcastReceiver(Exported = false)]
        [IntentFilter(new[] { Android.Locations.LocationManager.ProvidersChangedAction })]
        public class MyLocalBroadcastGPS : BroadcastReceiver
        {
            public const string GPS_CHANGE = "GPSCHANGE";

            public override void OnReceive(Context context, Intent intent)
            {
                context.SendBroadcast(new Intent(GPS_CHANGE));
                // fired is a new local on each call, so the event is raised once per broadcast.
                bool fired = false;
                try
                {
                    if (!fired)
                    {
                        // Raising the event with no subscriber throws, and the catch below
                        // swallows that and any exception from the handler.
                        LocationEvent();
                        fired = true;
                    }
                }
                catch (System.Exception ex)
                {

                }
            }

            public delegate void LocationEventHandler();
            public event LocationEventHandler LocationEvent;
        }

    }
}
