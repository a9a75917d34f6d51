/*
 * Shows three screens and a bitmap helper. The alarm list reads a JSON array of speed alarms from
 * an intent extra and shows it through AlarmaVelocidadAdapter; tapping a row sends that alarm as
 * JSON to a detail screen. The report screen reads a policy from JSON and the last known network
 * location, shows that location on a map, and on a button press sends a theft emergency request.
 * The login screen checks the locally stored NIP settings to decide where the forgot and add
 * buttons lead, and checks the typed NIP before opening the next screen. ResizeImage picks a
 * power-of-two sample size for decoding large image resources.
 */
using System;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.App;
using ZXing.Net.Mobile.Android;
using AndroidX.AppCompat.Widget;
using System.Collections.Generic;
using Android.Content;
using Android.Provider;
using Android.Net;
using Android.Locations;
using Newtonsoft.Json;
using Android.Graphics;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EnckontrackAlarmaLista : AppCompatActivity
    {
        /// <summary>
        /// Static, so it holds the layout from the most recent OnCreate of any instance of this
        /// screen, and OnDestroy empties that layout.
        /// </summary>
        public static LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the child views of the shared layout before a collection is forced.
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            //Establecemos titulo
            this.Title = ResX.RecursosApp.AlarmaVelocidad;

            //Llamamos el constructor base
            base.OnCreate(savedInstanceState);

            //Establecemos vista
            this.SetContentView(Resource.Layout.telvanex_alarma_lista);

            // Must come after SetContentView, because FindViewById only searches the content view
            // that has been set.
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            //Recuperamos la barra de herramientas
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Toolbar);
            // The toolbar is styled and then installed as the support action bar, and
            // SupportActionBar is only non-null after SetSupportActionBar.
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);

            //Indicar la flecha en la barra de herramientas
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // If any step fails, such as JSON that does not parse, the generic message is shown
            // and the list gets no adapter.
            try
            {
                //Recuperamos el objeto
                string objectEnckontrack = this.Intent.GetStringExtra("objectEnckontrack");
                // The extra must hold a JSON array of alarms; this same list instance is read by
                // the click handler and by the adapter.
                List<DormeVel.Rest.Modelo.Telvanex.Velocidad> velocidades = JsonConvert.DeserializeObject<List<DormeVel.Rest.Modelo.Telvanex.Velocidad>>(objectEnckontrack);

                //Recurso ListView
                ListView lstvwAlarmasVelocidad = FindViewById<ListView>(Resource.Id.AlarmasVelocidadList);

                // e.Position indexes the list the adapter shows, so a tapped row maps directly to
                // its alarm.
                lstvwAlarmasVelocidad.ItemClick += (sender, e) =>
                {
                    //Recuperamos la alarma seleccionada
                    DormeVel.Rest.Modelo.Telvanex.Velocidad velocidadSeleccionada = velocidades[e.Position];

                    //Navegar
                    Intent siguiente = new Intent(this.ApplicationContext, typeof(EnckontrackAlaramaDetalles));
                    //Mandar objeto
                    siguiente.PutExtra("object", JsonConvert.SerializeObject(velocidadSeleccionada));
                    // The alarm travels as a JSON string under the key "object", so the detail
                    // screen has to deserialize it from that key.
                    StartActivity(siguiente);

                };


                //Creamos el adapter
                AlarmaVelocidadAdapter emergenciasAdapter = new AlarmaVelocidadAdapter(this, velocidades);
                //Lo asocia al list view
                lstvwAlarmasVelocidad.Adapter = emergenciasAdapter;
            }
            catch (Exception)
            {
                // The message text is built by ConfApp.MSJ_GENERICO from the resource string and
                // then shown in a dialog.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeNoConsultaAlarmas), this).Show();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the up arrow enabled in OnCreate, and finishing returns to the screen below.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);

        }

    }

    /// <summary>
    /// Binds each alarm to a row of telvanex_item_alarma. It keeps a reference to the caller's
    /// list, so Count and the rows reflect that list as it is when they are read.
    /// </summary>
    public class AlarmaVelocidadAdapter : BaseAdapter<DormeVel.Rest.Modelo.Telvanex.Velocidad>
    {

        readonly Activity context;
        readonly List<DormeVel.Rest.Modelo.Telvanex.Velocidad> velocidades;

        public AlarmaVelocidadAdapter(Activity context, List<DormeVel.Rest.Modelo.Telvanex.Velocidad> velocidades)
        {
            this.context = context;
            this.velocidades = velocidades;
        }

        public override DormeVel.Rest.Modelo.Telvanex.Velocidad this[int position]
        {
            get { return velocidades[position]; }
        }

        public override int Count
        {
            get { return velocidades.Count; }
        }

        public override long GetItemId(int position)
        {
            // The ID is just the position, so an item's ID changes if the list order changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused, and both text fields are rewritten below, so no values
            // from an earlier alarm remain.
            View view = convertView; // re-use an existing view, if one is available
            if (view == null)
            {
                // otherwise create a new one
                view = context.LayoutInflater.Inflate(Resource.Layout.telvanex_item_alarma, parent, false);
            }

            TextView txtVelocidad = view.FindViewById<TextView>(Resource.Id.txtVelocidad);
            TextView txtFecha = view.FindViewById<TextView>(Resource.Id.txtFecha);

            txtVelocidad.Text = velocidades[position].velocidad;
            // The date and time are joined with a dash, so fecha "F" and hora "H" show as "F - H".
            txtFecha.Text = velocidades[position].fecha + " - " + velocidades[position].hora;

            return view;
        }
    }

    [Activity(Label = "")]
    public class EnckontrackReportarDetalle : AppCompatActivity, Android.Gms.Maps.IOnMapReadyCallback
    {
        /// <summary>
        /// Filled only by UsuarioLocation. They stay 0 until a location is found, and the pair 0,0
        /// is treated as having no location.
        /// </summary>
        public double UsuarioLatitude;
        public double UsuarioLonguitude;
        public static LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            //Establecemos titulo
            this.Title = ResX.RecursosApp.ReportarRobo;

            //Recuperamos el auto seleccionado
            string objectString = this.Intent.GetStringExtra("object");


            //Llamamos el constructor base
            base.OnCreate(savedInstanceState);

            //Establecemos vista
            this.SetContentView(Resource.Layout.telvanex_reportar_detalle);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            //Recuperamos la barra de herramientas
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);

            //Indicar la flecha en la barra de herramientas
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // This runs outside any try, so a missing or malformed policy extra throws out of
            // OnCreate.
            DormeVel.Modelo.Configuracion.Poliza poliza = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(objectString);

            // The location is read before the map is requested, so OnMapReady normally sees these
            // coordinates. With no location, the map centers on 0,0.
            UsuarioLocation();

            Button btnReportarRobo = FindViewById<Button>(Resource.Id.btnReportarRobo);
            btnReportarRobo.Text = ResX.RecursosApp.Reportar;
            // The handler captures the policy that was deserialized once above.
            btnReportarRobo.Click += (sender, e) =>
            {
                reportarRobo(poliza);
            };

            //Recurso del Fragment de GoogleMaps
            AndroidX.Fragment.App.FragmentManager map = SupportFragmentManager;
            // Looks for a map fragment in the layout. If there is none, one is added, and
            // ExecutePendingTransactions runs the commit at once so the lookup below finds it.
            AndroidX.Fragment.App.Fragment fragment = map.FindFragmentById(Resource.Id.map);

            //En caso de no haber Fragmetn en localizacion
            if (fragment == null)
            {
                //Creamos uno nuevo
                fragment = new Android.Gms.Maps.SupportMapFragment();
                //Iniciamos Fragment
                map.BeginTransaction().Add(Resource.Id.map, fragment, "mapFragment").Commit();
                //Establecemos configuracion
                SupportFragmentManager.ExecutePendingTransactions();
            }

            //Solicitamos el mapa, se recibe en OnMapReady(GoogleMap map)
            AndroidX.Fragment.App.Fragment mapaFragment = SupportFragmentManager.FindFragmentById(Resource.Id.map);
            ((Android.Gms.Maps.SupportMapFragment) mapaFragment).GetMapAsync(this);
        }



        /// <summary>
        /// Re-reads the location before sending. Because UsuarioLocation leaves the fields
        /// unchanged when it fails, an earlier location is reused, and the report is dropped only
        /// when no location was ever found.
        /// </summary>
        private async void reportarRobo(DormeVel.Modelo.Configuracion.Poliza plz)
        {
            //Actualizamos la ubicacion; sin ubicacion no se envia el reporte
            UsuarioLocation();
            if (UsuarioLatitude == 0 && UsuarioLonguitude == 0)
            {
                return;
            }
            // The loading dialog appears only after the location check passes, so the early return
            // needs no dismiss.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            // Coordinates are turned to text with the current culture and commas are replaced by
            // dots, so a value that prints as "19,5" is sent as "19.5".
            try
            {
                //Recuperamos UUID
                string uuid = Settings.Secure.GetString(ApplicationContext.ContentResolver, Settings.Secure.AndroidId);
                //Recuperamos los datos del telefono para mandar el numero
                TelefonoConf telConf = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));

                //Servicio de emergencias
                DormeVel.Servicios.IEmergencias serEmergencia = new DormeVel.Servicios.Emergencias();

                //Objeto a enviar
                DormeVel.Rest.Modelo.Emergencia.RegistroEmergenciaRestRequest rre = new DormeVel.Rest.Modelo.Emergencia.RegistroEmergenciaRestRequest();

                //Poliza
                rre.poliza = plz.Numero;
                //Inciso
                rre.inciso = plz.Inciso;
                //Latitud
                rre.latitud = UsuarioLatitude.ToString().Replace(",", ".");
                //Longitud
                rre.longitud = UsuarioLonguitude.ToString().Replace(",", ".");
                // The phone number comes from the phone settings stored under the app's documents
                // folder.
                rre.telefono = telConf.obtener_telefono().NoTelefono;
                //Pusher
                rre.pushToken = "";
                // The request is tagged as coming from an Android device and as a theft emergency.
                rre.tipoDispositivo = DormeVel.Rest.Modelo.TipoDispositivoEnum.ANDROID;
                rre.tipoEmergencia = DormeVel.Rest.Modelo.Emergencia.TipoEmergenciaEnum.ROBO;
                rre.agente = "";
                // The device identifier is the Android ID read from Settings.Secure.
                rre.uuid = uuid;

                //Enviamos el reporte
                DormeVel.Rest.Modelo.Emergencia.RegistroEmergenciaRestResponse resp = await serEmergencia.registrarEmergenciaAsistencia(rre);
                // The response is not inspected; the success message appears whenever the call
                // returns without throwing.
                await progress.Dismiss();
                new Alert().Aviso(ResX.RecursosApp.MensajeReporteEnviado, this).Show();

            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                // A service error shows its own message, and any other failure shows the generic
                // not-sent message. Both paths dismiss the loading dialog first.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
            }
            catch (Exception)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeReporteNoEnviado), this).Show();
            }
        }

        //Mandar objeto del mapa listo
        public void OnMapReady(Android.Gms.Maps.GoogleMap googleMap)
        {
            // Uses whatever the fields hold when the map is ready, and zoom level 14 gives a
            // street-level view around the marker.
            Android.Gms.Maps.Model.LatLng myLocation = new Android.Gms.Maps.Model.LatLng(UsuarioLatitude, UsuarioLonguitude);

            //Mover camara a ubicacion
            googleMap.MoveCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(myLocation, 14));

            //Añadir marcador
            googleMap.AddMarker(new Android.Gms.Maps.Model.MarkerOptions()
                                    .SetTitle(ResX.RecursosApp.Ubicacion)
                                    .SetPosition(myLocation)
            );
        }

        /// <summary>
        /// Fills the coordinates from the network provider's last known fix. Both the network and
        /// GPS providers must be enabled, although only the network fix is read. Every failure
        /// returns with the fields unchanged.
        /// </summary>
        private void UsuarioLocation()
        {

            LocationManager locMgr = (LocationManager)this.ApplicationContext.GetSystemService(Context.LocationService);
            var isNetworkEnabled = locMgr.IsProviderEnabled(LocationManager.NetworkProvider);
            var isGPSEnabled = locMgr.IsProviderEnabled(LocationManager.GpsProvider);

            // A disabled provider shows the no-location message and stops before any location is
            // read.
            if (!isNetworkEnabled)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeNoLugar), this).Show();
                return;
            }
            else if (!isGPSEnabled)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeNoLugar), this).Show();
                return;
            }
            Android.Locations.Location location;
            try
            {
                // The last known fix can be stale, and nothing here requests a new one.
                location = locMgr.GetLastKnownLocation(LocationManager.NetworkProvider);
            }
            catch (Java.Lang.SecurityException)
            {
                // A missing location permission raises this exception, which returns without any
                // message.
                return;
            }

            // A null result means the provider has no fix yet.
            if (location == null)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeNoLugar), this).Show();
                return;
            }

            UsuarioLatitude = location.Latitude;
            UsuarioLonguitude = location.Longitude;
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

    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EnckontrackInicioSesion : AppCompatActivity
    {

        /// <summary>
        /// The documents folder where the NIP settings and the NIP service keep their data.
        /// </summary>
        private string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        /// <summary>
        /// Set to true when NIPValidar fails. Once set, it stays true for the life of this screen,
        /// since nothing here resets it.
        /// </summary>
        private Boolean serError = false;
        /// <summary>
        /// Holds the last result of validaNIP. The add button proceeds when it is true, and the
        /// forgot button proceeds only when it is false and no error has occurred.
        /// </summary>
        private Boolean pregunta = false;
        public static LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        /// <summary>
        /// Request code for the next screen. OnActivityResult compares against it to decide whether
        /// this screen should close.
        /// </summary>
        int cerrar_sesion = 10091;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            //Establecemos titulo
            this.Title = ResX.RecursosApp.IniciarSesion;

            //Llamamos el constructor base
            base.OnCreate(savedInstanceState);

            //Establecemos vista
            this.SetContentView(Resource.Layout.telvanex_inicio_sesion);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            //Recuperamos la barra de herramientas
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);

            //Indicar la flecha en la barra de herramientas
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);


            Button btnnipolvidado = FindViewById<Button>(Resource.Id.btnnipolvidado);
            btnnipolvidado.Text = ResX.RecursosApp.NIPOlvidado;

            Button btnAgregarNip = FindViewById<Button>(Resource.Id.btnAgregarNip);
            btnAgregarNip.Text = ResX.RecursosApp.Agregar;

            Button btnIngresarNip = FindViewById<Button>(Resource.Id.btnIngresarNip);
            btnIngresarNip.Text = ResX.RecursosApp.Entrar;

            EditText TelvanexTextViewNIP = FindViewById<EditText>(Resource.Id.TelvanexTextViewNIP);
            TelvanexTextViewNIP.Hint = ResX.RecursosApp.IntroducirNip;

            TextView lblAgrega1 = FindViewById<TextView>(Resource.Id.lblAgrega1);
            lblAgrega1.Text = ResX.RecursosApp.InfoNip3;


            //Asignamos evento - olvide mi nip
            btnnipolvidado.Click += (sender, e) =>
            {
                // NIPValidar refreshes pregunta before the check. If it throws, pregunta keeps its
                // previous value and serError routes to the no-NIP message.
                NIPValidar(path);
                if (!(serError || pregunta))
                {
                    Intent RestaurarNip = new Intent(this.ApplicationContext, typeof(ConfiguracionNipRestaurar));
                    StartActivity(RestaurarNip);
                }
                else
                {
                    NoNipConf();
                }
            };

            //Asignamos evento - agregar
            btnAgregarNip.Click += (sender, e) =>
            {
                // This branch ignores serError. After a failure pregunta keeps its old value,
                // which starts as false, so the already-added message is shown.
                NIPValidar(path);
                if (pregunta)
                {
                    Intent agregarNip = new Intent(this.ApplicationContext, typeof(ConfiguracionNipAgregar));
                    StartActivity(agregarNip);
                }
                else
                {
                    AlertExistNip();
                }
            };

            //Asignamos evento - Entrar
            btnIngresarNip.Click += async (sender, e) =>
            {
                //Recogemos el NIP capturado
                string messageCapturado = TelvanexTextViewNIP.Text;

                //Validamos que no este vacio
                if (string.IsNullOrEmpty(messageCapturado))
                {
                    //Mostramos error
                    new Alert().Aviso(ResX.RecursosApp.ErrorObtenerNIP, this).Show();
                    return;
                }
                // Created before the try so that both catch blocks can dismiss it.
                AlertLoading progress = new AlertLoading(this);
                try
                {
                    //Mostramos la ventana de carga
                    progress.loading();
                    // path is recomputed here rather than reusing the field value.
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                    DormeVel.Servicios.ITelvanex servicio = new DormeVel.Servicios.Telvanex(path);
                    if (servicio.validaNip(messageCapturado))
                    {
                        //Navegar
                        Intent siguiente = new Intent(this, typeof(Enckontrack));
                        // Started for a result so that this login screen closes when the next
                        // screen returns.
                        this.StartActivityForResult(siguiente, cerrar_sesion);
                    }
                    else
                    {
                        // The wrong-NIP message is shown before the loading dialog is dismissed on
                        // the following step.
                        new Alert().Aviso(ResX.RecursosApp.MensajeNIPIncorrecto, this).Show();
                    }


                    await progress.Dismiss();

                }
                catch (DormeVel.Exceptions.ServiceException se)
                {
                    await progress.Dismiss();
                    new Alert().Aviso(se.Message, this).Show();
                }
                catch (Exception)
                {
                    await progress.Dismiss();
                    new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeNoIngresar), this).Show();
                }
            };

        }

        private void NoNipConf()
        {
            new Alert().Aviso(ResX.RecursosApp.MensajeNoExisteNip, this).Show();
        }

        private void AlertExistNip()
        {
            new Alert().Aviso(ResX.RecursosApp.MensajeNIPYaAgregado, this).Show();
        }

        /// <summary>
        /// The parameter hides the field of the same name, although both point to the same folder.
        /// </summary>
        private void NIPValidar(string path)
        {
            try
            {
                //Validacion de NIP
                DormeVel.Servicios.Configuracion.INIPConf conf = new DormeVel.Servicios.Configuracion.NIPConf(path);
                pregunta = conf.validaNIP();
            }
            catch (DormeVel.Exceptions.ServiceException e)
            {
                serError = true;
                // The error only goes to the console; the user sees the no-NIP message through the
                // forgot button.
                System.Console.WriteLine("Error Servicio: " + e.Message);
            }
            catch (Exception e)
            {
                serError = true;
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        //Evento del boton back del celular
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // The base handler always runs first. For the back key, this screen returns "0" as its
            // result and finishes.
            base.OnKeyDown(keyCode, e);
            if (keyCode == KeyEvent.KeyCodeFromString("KEYCODE_BACK"))
            {
                Intent resIntent = new Intent();
                resIntent.PutExtra("value", "0");
                SetResult(Result.Ok, resIntent);
                this.Finish();
                return true;
            }
            // Keys other than back return false, regardless of what the base handler returned.
            return false;
        }

        //Evento del boton back de la barra
        public override void OnBackPressed()
        {
            // Sends the same "0" result as the other exits before the default back handling closes
            // the screen.
            Intent resIntent = new Intent();
            resIntent.PutExtra("value", "0");
            SetResult(Result.Ok, resIntent);
            base.OnBackPressed();
        }

        //Evento del boton back de la barra
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Logs every menu press, not only the Home press.
            System.Console.WriteLine(">>>>>>>>><< Presionado");
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Intent resIntent = new Intent();
                resIntent.PutExtra("value", "0");
                SetResult(Result.Ok, resIntent);
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);

        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {

            // Any result for this request code, whether OK or cancelled, also finishes this
            // screen, so returning from the next screen does not land back on the login form.
            if (requestCode == cerrar_sesion)
            {
                base.Finish();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

    }

    /// <summary>
    /// Decodes drawable resources scaled down so that large images need less memory.
    /// </summary>
    public class ResizeImage
    {
        public ResizeImage()
        {


        }

        /// <summary>
        /// Works in two passes. The first decodes only the bounds, filling OutWidth and OutHeight
        /// without allocating pixels. The second decodes the image with the computed sample size.
        /// </summary>
        public Bitmap decodeImageBitmapFromResource(Android.Content.Res.Resources res, int resId, int reqWidth, int reqHeight)
        {

            // First decode with inJustDecodeBounds=true to check dimensions
            Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            Android.Graphics.BitmapFactory.DecodeResource(res, resId, options);

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return Android.Graphics.BitmapFactory.DecodeResource(res, resId, options);
        }


        /// <summary>
        /// Doubles the factor while halving both dimensions still exceeds the request. For a
        /// 2000x1500 image with a 400x300 request, the halves are 1000x750: the factor goes 1 to 2
        /// to 4 and stops at 4, since 750/4=187 is not above 300, giving a 500x375 decode.
        /// </summary>
        public static int calculateInSampleSize(Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {

            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            // An image already within both limits keeps factor 1. If only one dimension is too
            // large, the loop condition fails at once and the factor also stays 1.
            if (height > reqHeight || width > reqWidth)
            {

                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    // The factor stays a power of two, which the decoder handles exactly.
                    inSampleSize *= 2;
                }
            }
            return inSampleSize;
        }
    }
}
