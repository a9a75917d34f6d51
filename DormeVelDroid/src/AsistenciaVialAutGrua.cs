/*
 * Runs the tow-truck request screen for an automatic-transmission car. OnCreate reads the policy
 * and coordinates from the launching Intent, wires the form, and pre-fills the driver name from
 * the policy. enviarReporte validates the form, turns the switches into an AVQGrua question object
 * and passes it to reportar. reportar adds the device, push-token and phone data, awaits
 * IEmergencias.asistenciaAVQ behind a loading dialog, and converts the answer into a Siniestro.
 * Every way out goes through finish, which hands both objects back to the caller as JSON extras
 * with Result.Ok. Back and the home arrow send empty objects instead.
 */
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DormeVel.Servicios;
using DormeVel.Exceptions;
using Newtonsoft.Json;
using Android.Views;
using Android.Provider;
using Android.Content;
using Android.Preferences;
using System.Threading.Tasks;
using Android.App;
using System.Collections.Generic;
using DormeVel.Rest.Modelo.Poliza;

namespace DormeVel.Droid
{
    [Activity(Label = "Asistencia vial automatica", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AsistenciaVialAutGrua : AppCompatActivity
    {
        /// <summary>
        /// Holds the builder of the most recent validation alert; each failed check replaces it.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog.Builder alert;

        /// <summary>
        /// Policy deserialized from the "poliza" extra in OnCreate. Its Inciso and Numero go into
        /// the request and the Siniestro, and its name fields pre-fill the form.
        /// </summary>
        DormeVel.Modelo.Configuracion.Poliza plz;

        Android.Gms.Maps.Model.LatLng latlngMiUbicacion;
        Android.Gms.Maps.Model.LatLng latlngGrua;
        /// <summary>
        /// Raw coordinate strings from the Intent. The location pair is sent as latitud/longitud
        /// after comma replacement in reportar, and the truck pair goes into AVQGrua unchanged.
        /// </summary>
        string latitudUbicacion;
        string longitudUbicacion;
        string latitudGrua;
        string longitudUGrua;

        LinearLayout main_screen;

        EditText AsistenciaEditTextNombre;
        EditText AsistenciaEditTextApellidoM;
        EditText AsistenciaEditTextApellidoP;

        Button BtnReportar;

        EditText AsistenciaEditTextKm;
        EditText AsistenciaEditTextReferencia;

        ScrollView scrollView;
        LinearLayout AsistenciaContentGrua;
        Switch GruaAcompania;
        EditText GruaEntrega;
        EditText GruaRecibe;
        EditText GruaPasajero;
        Switch GruaEsacionamiento;
        Switch GruaLlantas;
        Switch GruaNeutral;
        Switch GruaBlindada;

        TextView txtSwitchGruaAcompania;
        TextView txtSwitchGruaEstacionamiento;
        TextView txtSwitchGruaLlantas;
        TextView txtSwitchGruaNeutral;
        TextView txtSwitchGruaBlindada;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var plz = Intent.GetStringExtra("poliza");

            var msjUbicacion = Intent.GetStringExtra("miUbicacion");
            var ubiGrua = Intent.GetStringExtra("gruaUbicacion");
            latitudUbicacion = Intent.GetStringExtra("latUbicacion");
            longitudUbicacion = Intent.GetStringExtra("longUbicacion");

            latitudGrua = Intent.GetStringExtra("latGrua");
            longitudUGrua = Intent.GetStringExtra("lonGrua");

            // Must run before any FindViewById below, since those lookups search the layout set
            // here.
            SetContentView(Resource.Layout.activity_asistencia_aut_grua);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            toolbar.Title = ResX.RecursosApp.AVGruaMapaTitulo;

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Later code reads this.plz.Nombre, Inciso and Numero without null checks, so the
            // "poliza" extra is expected to hold a serialized policy.
            this.plz = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(plz);

            latlngMiUbicacion = JsonConvert.DeserializeObject<Android.Gms.Maps.Model.LatLng>(msjUbicacion);
            latlngGrua = JsonConvert.DeserializeObject<Android.Gms.Maps.Model.LatLng>(ubiGrua);

            main_screen = (LinearLayout)FindViewById(Resource.Id.main_screen);

            AsistenciaEditTextNombre = (EditText)FindViewById(Resource.Id.AsistenciaEditTextNombre);
            AsistenciaEditTextApellidoP = (EditText)FindViewById(Resource.Id.AsistenciaEditTextApellidoP);
            AsistenciaEditTextApellidoM = (EditText)FindViewById(Resource.Id.AsistenciaEditTextApellidoM);


            AsistenciaEditTextKm = (EditText)FindViewById(Resource.Id.AsistenciaEditTextKm);
            AsistenciaEditTextReferencia = (EditText)FindViewById(Resource.Id.AsistenciaEditTextReferencia);

            AsistenciaEditTextNombre.Hint = ResX.RecursosApp.AVNombre;
            AsistenciaEditTextApellidoP.Hint = ResX.RecursosApp.AVApellidoP;
            AsistenciaEditTextApellidoM.Hint = ResX.RecursosApp.AVApellidoM;

            scrollView = (ScrollView)FindViewById(Resource.Id.scroll_screen);
            AsistenciaContentGrua = (LinearLayout)FindViewById(Resource.Id.AsistenciaContentGrua);
            GruaAcompania = (Switch)FindViewById(Resource.Id.AsistenciaGruaAcompania);
            GruaEntrega = (EditText)FindViewById(Resource.Id.AsistenciaGruaPacompania);
            GruaRecibe = (EditText)FindViewById(Resource.Id.AsistenciaGruaPasajeros);
            GruaPasajero = (EditText)FindViewById(Resource.Id.AsistenciaGruaNumPasajeros);
            GruaEsacionamiento = (Switch)FindViewById(Resource.Id.AsistenciaGruaEsacionamiento);
            GruaLlantas = (Switch)FindViewById(Resource.Id.AsistenciaGruaLlantas);
            GruaNeutral = (Switch)FindViewById(Resource.Id.AsistenciaGruaNeutral);
            GruaBlindada = (Switch)FindViewById(Resource.Id.AsistenciaGruaBlindada);

            TextView AsistenciaGruaEntrega = (TextView)FindViewById(Resource.Id.AsistenciaGruaEntrega);
            txtSwitchGruaAcompania = (TextView)FindViewById(Resource.Id.txtSwitchGruaAcompania);
            txtSwitchGruaEstacionamiento = (TextView)FindViewById(Resource.Id.txtSwitchGruaEstacionamiento);
            txtSwitchGruaLlantas = (TextView)FindViewById(Resource.Id.txtSwitchGruaLlantas);
            txtSwitchGruaNeutral = (TextView)FindViewById(Resource.Id.txtSwitchGruaNeutral);
            txtSwitchGruaBlindada = (TextView)FindViewById(Resource.Id.txtSwitchGruaBlindada);


            AsistenciaEditTextReferencia.Hint = ResX.RecursosApp.AVReferenciaUbicacion;
            GruaAcompania.Text = ResX.RecursosApp.AVGruaPacompania;
            GruaEntrega.Hint = ResX.RecursosApp.AVGruaPentrega;
            GruaRecibe.Hint = ResX.RecursosApp.AVGruaPrecibe;
            GruaPasajero.Hint = ResX.RecursosApp.AVGruaNumPasajeros;
            AsistenciaGruaEntrega.Text = ResX.RecursosApp.AVGruaEUnidad;
            GruaEsacionamiento.Text = ResX.RecursosApp.AVGruaPestacionamiento;
            GruaNeutral.Text = ResX.RecursosApp.AVGruaPneutral;

            // The tire, armored and passenger-count controls start hidden. The tire and armored
            // switches are never read by enviarReporte.
            GruaLlantas.Visibility = ViewStates.Gone;
            txtSwitchGruaLlantas.Visibility = ViewStates.Gone;
            GruaBlindada.Visibility = ViewStates.Gone;
            txtSwitchGruaBlindada.Visibility = ViewStates.Gone;
            GruaPasajero.Visibility = ViewStates.Gone;
            // Passenger count goes in the Acompania listener's on-true list, and
            // deliverer/receiver go in its on-false list. This matches enviarReporte, which
            // requires a passenger number only when the switch is on and the two names only when
            // it is off.
            List<View> switchAcompaniaTrue = new List<View>();
            switchAcompaniaTrue.Add(GruaPasajero);

            List<View> switchAcompaniaFalse = new List<View>();
            switchAcompaniaFalse.Add(GruaEntrega);
            switchAcompaniaFalse.Add(GruaRecibe);

            ChangeSiNoSwitch changeAcompania = new ChangeSiNoSwitch(txtSwitchGruaAcompania);
            changeAcompania.addViewsOnTrue(switchAcompaniaTrue);
            changeAcompania.addViewsOnFalse(switchAcompaniaFalse);

            GruaAcompania.SetOnCheckedChangeListener(changeAcompania);
            GruaEsacionamiento.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchGruaEstacionamiento));
            GruaLlantas.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchGruaLlantas));
            GruaNeutral.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchGruaNeutral));
            GruaBlindada.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchGruaBlindada));

            // The kilometre field stays hidden, and reportar always sends km as "0".
            AsistenciaEditTextKm.Visibility = ViewStates.Gone;

            BtnReportar = (Button)FindViewById(Resource.Id.BtnReportar);
            BtnReportar.Text = ResX.RecursosApp.AVbtnAccion;
            BtnReportar.Click += delegate
            {
                enviarReporte();
            };


            // Scroll handling is attached only to the three tow fields inside the scroll view.
            initScrollToSelect();

            // Pre-fills only when the policy has a first name. Both surnames are then copied as
            // they are, even if empty.
            if (!string.IsNullOrEmpty(this.plz.Nombre))
            {
                AsistenciaEditTextNombre.Text = this.plz.Nombre;
                AsistenciaEditTextApellidoM.Text = this.plz.AMaterno;
                AsistenciaEditTextApellidoP.Text = this.plz.APaterno;
            }
        }

        /// <summary>
        /// For each of the three tow fields, scrolls the ScrollView to the field's Y when it gains
        /// focus. A click repeats the scroll after a 100 ms wait, which also covers a tap on a
        /// field that already has focus, where FocusChange does not fire again.
        /// </summary>
        private void initScrollToSelect()
        {
            GruaEntrega.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (e.HasFocus)
                {
                    scrollView.ScrollTo(0, (int)GruaEntrega.GetY());
                }
            };

            GruaEntrega.SetOnEditorActionListener(new KeyboardOnEditAction());

            GruaEntrega.Click += async delegate
            {
                await Task.Delay(100);
                scrollView.ScrollTo(0, (int)GruaEntrega.GetY());
            };

            GruaRecibe.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (e.HasFocus)
                {
                    scrollView.ScrollTo(0, (int)GruaRecibe.GetY());
                }
            };

            GruaRecibe.SetOnEditorActionListener(new KeyboardOnEditAction());

            GruaRecibe.Click += async delegate
            {
                await Task.Delay(100);
                scrollView.ScrollTo(0, (int)GruaRecibe.GetY());
            };

            GruaPasajero.FocusChange += delegate (object sender, View.FocusChangeEventArgs e)
            {
                if (e.HasFocus)
                {
                    scrollView.ScrollTo(0, (int)GruaPasajero.GetY());
                }
            };

            GruaPasajero.SetOnEditorActionListener(new KeyboardOnEditAction());

            GruaPasajero.Click += async delegate
            {
                await Task.Delay(100);
                scrollView.ScrollTo(0, (int)GruaPasajero.GetY());
            };
        }

        /// <summary>
        /// Checks run in a fixed order: first name, paternal surname, then the companion-dependent
        /// fields. The first failure shows its alert and stops, and reportar runs only when every
        /// check passes. The maternal surname is optional.
        /// </summary>
        void enviarReporte()
        {
            var quienEntrega = GruaEntrega.Text;
            var quienRecibe = GruaRecibe.Text;
            var pasaejros = GruaPasajero.Text;
            if (string.IsNullOrEmpty(AsistenciaEditTextNombre.Text))
            {
                alert = new Alert().Aviso(ResX.RecursosApp.AVValNombre, this);
                alert.Show();
            }
            else if (string.IsNullOrEmpty(AsistenciaEditTextApellidoP.Text))
            {
                alert = new Alert().Aviso(ResX.RecursosApp.AVValApellidoP, this);
                alert.Show();
            }
            else
            {
                var tipoAsistencia = Servicios.Asistencia.TipoAsistencia.GRUA;
                var tipoLugra = Servicios.Asistencia.TipoLugar.VIALIDAD;

                // With the companion switch off, someone must hand over and someone must receive
                // the vehicle, so both names are required.
                if (!GruaAcompania.Checked)
                {
                    if (string.IsNullOrEmpty(quienEntrega))
                    {
                        alert = new Alert().Aviso(ResX.RecursosApp.AVGruaValEntrega, this);
                        alert.Show();
                        return;
                    }

                    if (string.IsNullOrEmpty(quienRecibe))
                    {
                        alert = new Alert().Aviso(ResX.RecursosApp.AVGruaValRecibe, this);
                        alert.Show();
                        return;
                    }
                }

                // With the switch on, the passenger text must parse as an int: "3" passes, while
                // "" or "tres" shows the alert.
                if (GruaAcompania.Checked && !int.TryParse(pasaejros, out _))
                {
                    alert = new Alert().Aviso(ResX.RecursosApp.AVGruaValAcompania, this);
                    alert.Show();
                    return;
                }

                
                // The vehicle type is always AUTOMOVIL. Only the transmission varies:
                // CAMBIO_NEUTRAL when the neutral switch is on, otherwise AUTOMATICA.
                var tipoVehiculo = Servicios.Asistencia.TipoVehiculo.AUTOMOVIL;
                var tipoTransmision = Servicios.Asistencia.TipoTransmicion.AUTOMATICA;


                if (GruaNeutral.Checked)
                {
                    tipoTransmision = Servicios.Asistencia.TipoTransmicion.CAMBIO_NEUTRAL;
                }
                else
                {
                    tipoTransmision = Servicios.Asistencia.TipoTransmicion.AUTOMATICA;
                }


                var aCompanaGrua = GruaAcompania.Checked;
                var noLlantas = false;
                var esta = GruaEsacionamiento.Checked;
                // After the check below, girarLlantas always equals GruaNeutral.Checked: the
                // wheels are reported as turning only when the car can be put in neutral.
                var girarLlantas = true;

                if (!GruaNeutral.Checked)
                {
                    girarLlantas = false;
                }

                var neutral = GruaNeutral.Checked;

                // Both flags are always sent as false, independent of the hidden switches.
                var unidadCargada = false;
                var blindada = false;

                Rest.Modelo.Asistencia.AVQGrua avgt = new Rest.Modelo.Asistencia.AVQGrua
                {
                    acompanaGrua = aCompanaGrua,
                    estacionamiento = esta,
                    fallaMecanica = "DORMEVEL",
                    latitudGrua = latitudGrua,
                    longitudGrua = longitudUGrua,
                    llantaGira = girarLlantas,
                    neutral = neutral,
                    numPasajeros = aCompanaGrua ? int.Parse(pasaejros) : 0,
                    quienEntrega = quienEntrega,
                    quienRecibe = quienRecibe,
                    tipoVehiculo = tipoVehiculo.ToString(),
                    unidadCargada = unidadCargada,
                    transmision = tipoTransmision.ToString(),
                    blindada = blindada

                };

                reportar(tipoAsistencia, tipoLugra, avgt);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. Every failure after the loading dialog opens is
        /// caught here and shown as an alert. The push token falls back to "" when "pusk_token" is
        /// missing from default shared preferences. The device id is Settings.Secure.AndroidId, and
        /// the phone comes from TelefonoConf reading the personal folder.
        /// </summary>
        async void reportar(Servicios.Asistencia.TipoAsistencia tipoAsistencia, Servicios.Asistencia.TipoLugar tipoLugar, object preguntas)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            try
            {
                ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(this);
                var token_app = preferences.GetString("pusk_token", "");
                var uuid = Settings.Secure.GetString(this.ContentResolver, Settings.Secure.AndroidId);

                var telefono = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefono();

                IEmergencias em = new Emergencias();

                Rest.Modelo.Asistencia.DatosAVQRestRequest requestAVQ = new Rest.Modelo.Asistencia.DatosAVQRestRequest
                {
                    nombreCond = AsistenciaEditTextNombre.Text,
                    apCond = AsistenciaEditTextApellidoP.Text,
                    amCond = AsistenciaEditTextApellidoM.Text,
                    inciso = plz.Inciso,
                    latitud = latitudUbicacion.Replace(",", "."),
                    longitud = longitudUbicacion.Replace(",", "."),
                    poliza = plz.Numero,
                    pushToken = token_app,
                    telefono = telefono.NoTelefono,
                    tipoBeneficio = tipoAsistencia,
                    tipoDispositivo = Rest.Modelo.TipoDispositivoEnum.ANDROID,
                    uuid = uuid,
                    tipoLugar = tipoLugar,
                    km = "0",
                    referencia = AsistenciaEditTextReferencia.Text,
                    preguntas = preguntas
                    
                };

                // A ServiceException thrown here takes the first catch and shows its own message.
                // Any other exception shows the generic tow error.
                Rest.Modelo.Asistencia.RespuestaAVQ respuesta = await em.asistenciaAVQ(requestAVQ);

                // Maps the provider name to asignado and idProv to claveAjustador, copies the
                // report number into both numReporte and reporte, and leaves telefono empty.
                Siniestro siniestro = new Siniestro
                {
                    asignado = respuesta.nombreProv,
                    claveAjustador = respuesta.idProv,
                    poliza = plz.Numero,
                    inciso = plz.Inciso,
                    telefono = "",
                    numReporte = respuesta.reporte,
                    reporte = respuesta.reporte

                };

               // Sets the result and finishes the activity first. The loading dialog is dismissed
               // after that.
               finish(siniestro, respuesta);

                await progress.Dismiss();
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                _ = new Alert().Aviso(se.Message, this).Show();
            }
            catch (System.Exception)
            {
                await progress.Dismiss();
                _ = new Alert().Aviso(ResX.RecursosApp.AVGruaMjeError, this).Show();
            }
        }

        /// <summary>
        /// The toolbar home arrow behaves like Back: it returns empty objects with Result.Ok. The
        /// caller can therefore tell a cancel from a report only by the content of the extras.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home) 
            {
                this.finish(new Siniestro(), new Rest.Modelo.Asistencia.RespuestaAVQ());
                System.GC.Collect();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        /// <summary>
        /// Separate from Activity.Finish, which it calls last. It serializes both objects to the
        /// "siniestroAVQ" and "respuestaAVQ" extras, so every exit path returns Result.Ok.
        /// </summary>
        public void finish(Siniestro siniestro, Rest.Modelo.Asistencia.RespuestaAVQ response)
        {
            var returnIntent = new Intent();
            returnIntent.PutExtra("siniestroAVQ", JsonConvert.SerializeObject(siniestro));
            returnIntent.PutExtra("respuestaAVQ", JsonConvert.SerializeObject(response));
            this.SetResult(Result.Ok, returnIntent);
            System.GC.Collect();

            this.Finish();
        }

        /// <summary>
        /// base.OnBackPressed is not called. finish sets the result and closes the activity itself.
        /// </summary>
        public override void OnBackPressed()
        {
            this.finish(new Siniestro(), new Rest.Modelo.Asistencia.RespuestaAVQ());
        }
    }
}
