/*
 * Lets the user pick a policy and a roadside assistance type for a point on a map, runs the
 * matching follow-up activity, and hands that activity's result back to whoever started this
 * screen. OnCreate wires the views, starts location tracking, listens for location provider
 * changes and asks for the map asynchronously. UsuarioLocation decides what is visible from the
 * GPS permission, the provider state and whether a fix exists, and it recenters the map. The
 * camera callbacks keep `marker` on the camera's centre, and a spinner pick validates and geocodes
 * that point before starting the next activity. A policy chosen elsewhere comes back as JSON in
 * `plz` and is parsed on the following OnResume.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Google.Android.Material.FloatingActionButton;
using DormeVel.Droid.Utils;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Modelo.Validacion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Servicios.Asistencia;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.LocalBroadcastManager.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Graphics;
using Android.Locations;

using Android.Widget;
using Android.Views;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AsistenciaVial : AppCompatActivity, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnCameraChangeListener
    {

        /// <summary>
        /// Last fix stored by UsuarioLocation. Both fields stay 0 until a fix arrives, so a map
        /// that becomes ready first is centred at latitude 0, longitude 0.
        /// </summary>
        public double UsuarioLatitude;
        public double UsuarioLonguitude;
        /// <summary>
        /// The selected policy. OnResume sets it to null each time and rebuilds it only from a
        /// freshly returned `plz`. The spinner handler refuses every assistance type while it is
        /// null.
        /// </summary>
        DormeVel.Modelo.Configuracion.Poliza poliza;
        FloatingActionButton AsistenciaMiPosicion;
        Button BtnSeleccionPoliza;

        View view;
        /// <summary>
        /// Current camera target, not a drawn map pin. Both camera listeners update it, and its
        /// coordinates are what get geocoded and sent to the assistance activity. It stays null
        /// until OnMapReady, or a UsuarioLocation call made after the map exists, sets it.
        /// </summary>
        LatLng marker;
        Intent intent;

        Validaciones validaciones;
        Spinner AsistenciasSpinner;
        private RelativeLayout AsistenciaRelativeSpinner;
        IEnumerable<TipoAsistencia> listTipoAsistencia;
        List<string> asistenciasList;
        /// <summary>
        /// Request code that separates assistance results from policy selection (request code 1)
        /// and from the GPS permission code in OnActivityResult.
        /// </summary>
        static int asistenciaCode = 2;
        /**TEXTVIEW PARA COLOCAR MENSAJES**/
        TextView TextViewValidation;
        RelativeLayout relativeMapConteiner;
        MyLocalBroadcastGPS gpsLocationReceiver;
        RelativeLayout relativeProgress;



        private int idIdioma;

        public DormeVel.Droid.Utils.LocationQM locationQM;

        public string plz;

        bool MapaListo = false;

        private GoogleMap googleMap;

        /// <summary>
        /// Created in OnMapReady with a listener bound to the map. It is null before the map is
        /// ready.
        /// </summary>
        public Android.Views.ScaleGestureDetector scaleGestureDetector;

        public GoogleMap getMap ()
        {
            return googleMap;
        }

        /// <summary>
        /// Releases the receiver that OnCreate registered with RegisterReceiver.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            poliza = null;
            UnregisterReceiver(gpsLocationReceiver);
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.AsistenciaVial;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.asistenciaVial);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Falls back to 0 when the starting intent carries no language id.
            idIdioma = Intent.GetIntExtra("idIdioma", 0);


            AsistenciaMiPosicion = FindViewById<FloatingActionButton>(Resource.Id.AsistenciaMiPosicion);
            BtnSeleccionPoliza = FindViewById<Button>(Resource.Id.btnSeleccionPoliza);
            BtnSeleccionPoliza.Text = RecursosApp.SeleccionarPoliza;
            AsistenciaRelativeSpinner = FindViewById<RelativeLayout>(Resource.Id.asistenciaRelativeSpinner);
            AsistenciasSpinner = FindViewById<Spinner>(Resource.Id.asistenciasSpinner);
            FindViewById<TextView>(Resource.Id.polizaspinnerlabel).Text = RecursosApp.AVPIN;
            TextViewValidation = FindViewById<TextView>(Resource.Id.textViewValidation);
            relativeMapConteiner = FindViewById<RelativeLayout>(Resource.Id.relativeMapContainer);
            relativeProgress = FindViewById<RelativeLayout>(Resource.Id.relativeProgress);
            var cobertura = FindViewById<ImageView>(Resource.Id.imageCollapsingToolbar);



            validaciones = new Validaciones(this);

            // initLocation must run before UsuarioLocation, because UsuarioLocation reads the fix
            // through getLocation.
            locationQM = new LocationQM(this);
            locationQM.initLocation();

            cobertura.SetImageBitmap(
                            new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.ic_map_conocetumapa, 80, 80)
                      );


            
            // At this point googleMap is still null, so this call only stores coordinates and
            // toggles views. OnMapReady later centres the camera on those stored coordinates.
            UsuarioLocation();
            gpsLocationReceiver = new MyLocalBroadcastGPS();
            // Each provider-change broadcast reruns UsuarioLocation, so switching GPS on or off
            // updates the screen.
            gpsLocationReceiver.LocationEvent += delegate
            {
                UsuarioLocation();
            };
            RegisterReceiver(gpsLocationReceiver, new IntentFilter("android.location.PROVIDERS_CHANGED"), Android.Content.ActivityFlags.GrantWriteUriPermission);
            AndroidX.Fragment.App.FragmentManager fm = SupportFragmentManager;

            SupportMapFragment supportMapFragment = (SupportMapFragment)fm.FindFragmentById(Resource.Id.mapFragment);

            // If the layout holds no map fragment, one is created. ExecutePendingTransactions
            // commits it synchronously so GetMapAsync is called on an attached fragment.
            if (supportMapFragment == null)
            {

                supportMapFragment = SupportMapFragment.NewInstance();
                AndroidX.Fragment.App.FragmentTransaction ft = fm.BeginTransaction();
                ft.Add(Resource.Id.mapFragment, supportMapFragment, "mapFragment");
                ft.Commit();
                fm.ExecutePendingTransactions();
            }

            supportMapFragment.GetMapAsync(this);

            /*inicializa el evento click del boton qie muestra la posicion del usuario en el mapa*/
            AsistenciaMiPosicion.Click +=
                delegate
                {
                    UsuarioLocation();
                };
            /*EVENTO CLICK PARA EL BOTON DE SELECCIONAR POLIZA*/
            BtnSeleccionPoliza.Click += (b, e) =>
            {

                // Policy selection opens only after the policy check passes. The chosen policy
                // comes back under request code 1.
                if (!validaciones.validacionPoliza())
                {
                    return;
                }
                intent = new Intent(this, typeof(PolizaSeleccionar));
                intent.PutExtra("accion", "asistenciaVial");
                StartActivityForResult(intent, 1);
            };


            // List order fixes the spinner positions. Position 0 is the prompt and is ignored,
            // position 1 goes to the map-based flow, and positions 2 to 5 go through geocoding.
            // The label at the chosen position is what gets sent as the assistance type.
            asistenciasList = new List<string>() { RecursosApp.AVSeleccionarAsistencia, RecursosApp.AVSeleccionarGrua, RecursosApp.AVSeleccionarCorriente, RecursosApp.AVSeleccionarLlantas, RecursosApp.AVSeleccionarGasolina, RecursosApp.AVSeleccionarCerrajero };

            listTipoAsistencia = Enum.GetValues(typeof(TipoAsistencia)).Cast<TipoAsistencia>();

            string[] asistencias = asistenciasList.ToArray();

            ArrayAdapter<string> adapterAsistencias = new ArrayAdapter<string>(this, Resource.Layout.spinner_text_layout, asistencias);

            AsistenciasSpinner.Adapter = adapterAsistencias;

            AsistenciasSpinner.ItemSelected += AsistenciasSpinner_ItemSelectedAsync;

        }
        /// <summary>
        /// Dispatches on request code. OnResume runs after this method, so a `plz` set here is used
        /// on that same return.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == validaciones.getPermissiongGPSCode())
            {
                UsuarioLocation();
            }
            else if (requestCode == 1)
            {
                // Kept as raw JSON. OnResume parses it and shows the policy alias.
                plz = data.GetStringExtra("polizaAsistenciaVial");
            }
            else if (requestCode == asistenciaCode)
            {


                var strAVQResponse = data.GetStringExtra("respuestaAVQ");
                var siniestroAVQ = data.GetStringExtra("siniestroAVQ");
                var latitud = data.GetStringExtra("latitudSend");
                var longitud = data.GetStringExtra("longitudSend");
               

                Siniestro siniestro = JsonConvert.DeserializeObject<Siniestro>(siniestroAVQ);
                RespuestaAVQ avqResponse = JsonConvert.DeserializeObject<RespuestaAVQ>(strAVQResponse);
                // A claim with no policy means the assistance activity closed without a result, so
                // this screen stays open.
                if (string.IsNullOrEmpty(siniestro.poliza))
                {
                    return;
                }
                finish(siniestro, avqResponse, latitud,longitud);
            }
        }
        /// <summary>
        /// Sends the claim and response as JSON plus the coordinates, always with Result.Ok. Back
        /// and Home pass empty objects and null coordinates, so the caller still receives Ok but
        /// with empty data.
        /// </summary>
        public void finish(Siniestro siniestro, RespuestaAVQ response, string latitudSend, string longitudSend)
        {
            intent = new Intent();
            intent.PutExtra("siniestroAVQ", JsonConvert.SerializeObject(siniestro));
            intent.PutExtra("respuestaAVQ", JsonConvert.SerializeObject(response));
            intent.PutExtra("latitud",latitudSend);
            intent.PutExtra("longitud",longitudSend);
            
            SetResult(Result.Ok, intent);
            Finish();
        }
        /// <summary>
        /// Resets the selection on every resume: clears the policy, restores the button label and
        /// returns the spinner to the prompt. Example: coming back from policy selection with alias
        /// "Auto" makes the button read "Auto" and clears `plz`. A later return from the assistance
        /// activity finds `plz` null, so the policy is dropped again.
        /// </summary>
        protected override void OnResume()
        {
            poliza = null;
            BtnSeleccionPoliza.Text = RecursosApp.AVSeleccionarPoliza;
            AsistenciasSpinner.SetSelection(0);

            if (!string.IsNullOrEmpty(plz))
            {
                poliza = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(plz);

                BtnSeleccionPoliza.Text = poliza.Alias;
                plz = null;
            }
            base.OnResume();
        }

        /*METODO QUE SE DISPARA CUANDO EL MAPA ESTA LISTO PARA SER UTILIZADO*/
        public async void OnMapReady(GoogleMap googleMap)
        {
            // Keeps the map for UsuarioLocation and registers OnMapLoaded.
            this.googleMap = googleMap;
            googleMap.SetOnMapLoadedCallback(this);

            // Runs only while no target has been set yet. It centres at zoom 16 on the stored fix,
            // then attaches the two camera listeners and the scale detector.
            if (marker == null)
            {
                googleMap.Clear();

                marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                googleMap.SetOnCameraChangeListener(this);
                googleMap.CameraChange += (sender, e) =>
                {
                    marker = e.Position.Target;
                };

                ScaleGestureListener scaleGestureListener = new ScaleGestureListener(this.googleMap);
                scaleGestureDetector = new ScaleGestureDetector(this, scaleGestureListener);

            }
        }

        
        /// <summary>
        /// Keeps `marker` on the camera's centre, so the point sent later is wherever the user
        /// panned to.
        /// </summary>
        public void OnCameraChange(CameraPosition position)
        {
            this.marker = position.Target;
        }

        public void OnMapLoaded()
        {
            MapaListo = true;
        }

        /// <summary>
        /// Position 0 is the prompt and does nothing. Other positions need the general validations
        /// and a selected policy, otherwise the spinner resets and an alert is shown. Position 1
        /// opens the map flow straight away. Every other position first geocodes `marker`: an empty
        /// result shows the geocoding-failure alert, and "no" shows the AVValMexico alert. Both
        /// cases reset the spinner and close the loading dialog.
        /// </summary>
        private async void AsistenciasSpinner_ItemSelectedAsync(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position != 0)
            {

                if (!validaciones.validaciones())
                {
                    return;
                }
                if (poliza != null)
                {
                    if (e.Position != 1)
                    {
                        AlertLoading progress = new AlertLoading(this);
                        progress.loading();


                        // ToString depends on the device culture, so commas are swapped for dots.
                        // For example "19,4326" becomes "19.4326" before the geocode call.
                        string CountryVal = await new Geocode().Direccion(marker.Latitude.ToString().Replace(",", "."), marker.Longitude.ToString().Replace(",", "."));

                        if (string.IsNullOrEmpty(CountryVal))
                        {
                            AsistenciasSpinner.SetSelection(0);
                            new Alert().Aviso(RecursosApp.AVValGoogleGeo, this).Show();
                            await progress.Dismiss();
                            return;
                        }
                        if (CountryVal.Equals("no"))
                        {
                            AsistenciasSpinner.SetSelection(0);

                            new Alert().Aviso(RecursosApp.AVValMexico, this).Show();
                            await progress.Dismiss();
                            return;

                        }
                        intent = new Intent(this, typeof(AsistenciaVialAutomatica));

                        intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                        // Sends the visible label text for the chosen position, not a
                        // TipoAsistencia value.
                        intent.PutExtra("tipoAsistencia", ((String)asistenciasList.ElementAt(e.Position)).ToString());
                        intent.PutExtra("latitud", marker.Latitude.ToString());
                        intent.PutExtra("longitud", marker.Longitude.ToString());



                        await progress.Dismiss();
                    }
                    else
                    {
                        intent = new Intent(this, typeof(AsistenciaVialAutMapa));
                        intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                        intent.PutExtra("latitud", marker.Latitude.ToString());
                        intent.PutExtra("longitud", marker.Longitude.ToString());
                    }
                    
                    // Both branches use asistenciaCode, so the result comes back through
                    // OnActivityResult and finish.
                    StartActivityForResult(intent, asistenciaCode);

                }
                else
                {

                    AsistenciasSpinner.SetSelection(0);
                    new Alert().Aviso(RecursosApp.AVValidacionPoliza, this).Show();

                }
            }
        }
        /// <summary>
        /// Works through the display states in order. Without GPS permission, the validation text
        /// shows and the map hides. With the provider off, the text prompts the user and a tap
        /// opens the location settings. With no fix yet, a progress view shows and polling starts.
        /// With a fix, the coordinates are stored, the map and spinner are shown, and the camera
        /// moves if the map exists.
        /// </summary>
        public void UsuarioLocation()
        {

            TextViewValidation.Visibility=ViewStates.Gone;
            AsistenciaRelativeSpinner.Visibility = ViewStates.Invisible;
            relativeMapConteiner.Visibility = ViewStates.Visible;
            /*Se verifican los permisos, se obtiene la localizacion y el estatus del gps*/
            PermissionVal permissionVal = validaciones.permissionGps(TextViewValidation);
            if (permissionVal != PermissionVal.Permitido)
            {
                TextViewValidation.Visibility = ViewStates.Visible;
                 relativeMapConteiner.Visibility = ViewStates.Invisible;
                return;
            }
            else
            {
                /*Se verifica si los proveedores de GPS estan habilitados, en caso de no estarlo un click en el mensaje lleva a la conf de localizacion*/
                ProviderVal providerVal = validaciones.isProviderEnabled();
                if (providerVal == ProviderVal.Desactivado)
                {
                    TextViewValidation.Text = RecursosApp.ValidationLocationPermission;
                    TextViewValidation.Click += (b, e) =>
                    {
                        intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                        StartActivity(intent);
                    };
                    TextViewValidation.Visibility = ViewStates.Visible;
                    relativeMapConteiner.Visibility = ViewStates.Invisible;
                    return;
                }

                Android.Locations.Location location = locationQM.getLocation();
                relativeMapConteiner.Visibility = ViewStates.Gone;
                relativeProgress.Visibility = ViewStates.Visible;
                // No fix yet, so listenerThread is posted to the UI thread to keep polling.
                if (location == null)
                {
                    RunOnUiThread(new Action(listenerThread));
                    return;

                }

                this.UsuarioLatitude = location.Latitude;
                this.UsuarioLonguitude = location.Longitude;
                relativeProgress.Visibility = ViewStates.Gone;
                relativeMapConteiner.Visibility = ViewStates.Visible;
                TextViewValidation.Visibility = ViewStates.Gone;
                AsistenciaRelativeSpinner.Visibility = ViewStates.Visible;

                if (this.googleMap != null)
                {
                    marker = null;
                    marker = new LatLng(UsuarioLatitude, UsuarioLonguitude);
                    googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(marker, 16));
                }


            }
        }
        /// <summary>
        /// Checks getLocation every 200 ms and sets no limit on attempts. The await lets the UI
        /// thread keep running between checks. Once a fix appears, UsuarioLocation runs again and
        /// takes its fix branch.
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
                await Task.Delay(200);
            }
        }
        /// <summary>
        /// Home, like Back, closes the screen through finish with empty results.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                finish(new Siniestro(), new RespuestaAVQ(),null,null);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
            finish(new Siniestro(), new RespuestaAVQ(), null, null);
        }
        /// <summary>
        /// Reruns the location check after the permission dialog, so a newly granted permission
        /// shows the map.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == validaciones.getPermissiongGPSCode())
            {
                UsuarioLocation();
            }
            UsuarioLocation();
        }


        protected override void OnPause()
        {
            base.OnPause();
            LocalBroadcastManager.GetInstance(this).UnregisterReceiver(gpsLocationReceiver);
        }
        /// <summary>
        /// When location providers change, sends a GPSCHANGE broadcast and raises LocationEvent.
        /// Any exception from the handler, including having no subscriber, is swallowed inside the
        /// catch.
        /// </summary>
        [BroadcastReceiver(Exported = false)]
        [IntentFilter(new[] { "android.location.PROVIDERS_CHANGED" })]
        public class MyLocalBroadcastGPS : BroadcastReceiver
        {
                public const string GPS_CHANGE = "GPSCHANGE";
                public override void OnReceive(Android.Content.Context context, Intent intent)
                {
                    context.SendBroadcast(new Intent(GPS_CHANGE));
                    bool running = false;
                    try
                    {

                        if (!running)
                        {
                            LocationEvent();
                            running = true;
                        }

                    }
                    catch (Exception ex)
                    {
                    }


                }
                public delegate void LocationEventHandler();
                public event LocationEventHandler LocationEvent;
            
        }
    }
}
