/*
 * Collects a roadside assistance request for one service type and hands the outcome back to the
 * activity that started it. OnCreate reads a localized type title, a JSON policy and coordinates
 * from the intent, shows only the panel for that type, and stores the matching enum name in
 * asistencia. The report button runs enviarReporte, which validates the driver names and builds a
 * type-specific answers object. reportar then sends it with policy, device and location data
 * through the Emergencias service. finish packs the resulting Siniestro and response, plus the
 * original coordinate strings, into a Result.Ok intent; back and home navigation call it with
 * empty objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using static Android.Widget.CompoundButton;
using Newtonsoft.Json;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Servicios;
using DormeVel.Servicios.Asistencia;
using Android.Content;

namespace DormeVel.Droid
{
    /// <summary>
    /// Every way out of this activity reports back through SetResult in finish, so the starting
    /// activity reads the outcome from the result intent.
    /// </summary>
    [Activity(Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AsistenciaVialAutomatica : AppCompatActivity
    {
        /// <summary>
        /// Holds the most recent validation dialog built in enviarReporte.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog.Builder alert;

        /// <summary>
        /// Policy deserialized from the intent; it supplies the alias shown, the prefilled names,
        /// and the number and inciso sent in the request.
        /// </summary>
        Poliza plz;
        /// <summary>
        /// Parsed coordinates used to build the request; the raw strings in latitud and longitud
        /// are what finish returns.
        /// </summary>
        double UbicacionLatitude;
        double UbicacionLonguitude;
        
        RelativeLayout AsisteniaPolizaContent1;
        TextView AsistenciaPoliza1; 
        EditText AsistenciaEditTextNombre;
        EditText AsistenciaEditTextApellidoM;
        EditText AsistenciaEditTextApellidoP;
        Button BtnReportar;
        EditText AsistenciaEditTextKm;
        EditText AsistenciaEditTextReferencia;

        /// <summary>
        /// Name of the TipoAsistencia value chosen in OnCreate; enviarReporte compares it against
        /// enum names to choose its branch.
        /// </summary>
        string asistencia;
        IEnumerable<TipoAsistencia> listTipoAsistencia;
        RelativeLayout AsistenciaCorrienteContent;
        Switch AsistenciaCorriente;
        TextView txtSwitchCorriente;

        LinearLayout AsistenciaCambioLlanta;
        Switch CambioLlantaRefaccion;
        Switch BirloSeguridad;
        Switch BirloSeguridadMano;
        Spinner SpinnerBirloSeguridad;
        TextView txtSwitchLlantaRefaccion;
        TextView txtSwitchBirloSeguridad;
        TextView txtSwitchBirloSeguridadMano;

        RelativeLayout AsistenciaGasolina;
        Spinner GasolinalaLitrosadicionales;
        RadioGroup GasolinalRadioGroup;

        LinearLayout AsistenciaContentCerrajero;
        Switch CerrajeroSwitchLlavesUbicacion;
        Switch CerrajeroSwitchLlavesRobo;

        /// <summary>
        /// Localized titles whose positions drive both the visible panel and the enum lookup in
        /// OnCreate.
        /// </summary>
        List<string> asistenciasList;

        TextView txtSwitchLlavesUbicacion;
        TextView txtSwitchLlavesRobo;
        string latitud;
        string longitud;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // tipoAsistencia must exactly equal one of the titles in asistenciasList; objectPoliza
            // is JSON for a Poliza.
            string tipoAsistencia = Intent.GetStringExtra("tipoAsistencia");
            string poliza = Intent.GetStringExtra("objectPoliza");
            latitud = Intent.GetStringExtra("latitud");
            longitud = Intent.GetStringExtra("longitud");

            // double.Parse uses the device's current culture and throws if an extra is missing or
            // not in that culture's number format.
            UbicacionLatitude = double.Parse(latitud);
            UbicacionLonguitude = double.Parse(longitud);
            SetContentView(Resource.Layout.f_asistencia_vial_automatica);


            // aqui el android component
            AndroidX.AppCompat.Widget.Toolbar mToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarA);
            mToolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolbar.SetBackgroundColor(Color.White);
            // The toolbar title is the assistance title received from the caller.
            mToolbar.Title = tipoAsistencia;

            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            //termina codigo de toolbar
            plz = JsonConvert.DeserializeObject<Poliza>(poliza);
            AsisteniaPolizaContent1 = (RelativeLayout)FindViewById(Resource.Id.AsisteniaPolizaContent1);
            AsistenciaPoliza1 = (TextView)FindViewById(Resource.Id.AsistenciaPoliza1);
            TextView AsistenciaAsignada = (TextView)FindViewById(Resource.Id.AsistenciaAsignada);
            AsistenciaEditTextNombre = (EditText)FindViewById(Resource.Id.AsistenciaEditTextNombre);
            AsistenciaEditTextApellidoP = (EditText)FindViewById(Resource.Id.AsistenciaEditTextApellidoP);
            AsistenciaEditTextApellidoM = (EditText)FindViewById(Resource.Id.AsistenciaEditTextApellidoM);
            AsistenciaEditTextKm = (EditText)FindViewById(Resource.Id.AsistenciaEditTextKm);
            AsistenciaEditTextReferencia = (EditText)FindViewById(Resource.Id.AsistenciaEditTextReferencia);
            BtnReportar = (Button)FindViewById(Resource.Id.BtnReportar);


            // Each tap runs validation again and, if it passes, starts a new request.
            BtnReportar.Click += (sender, e) => { enviarReporte(); };


            BtnReportar.Text = RecursosApp.AVbtnAccion;
            AsistenciaEditTextNombre.Hint = RecursosApp.AVNombre;
            AsistenciaEditTextApellidoP.Hint = RecursosApp.AVApellidoP;
            AsistenciaEditTextApellidoM.Hint = RecursosApp.AVApellidoM;
            AsistenciaEditTextReferencia.Hint = RecursosApp.AVReferenciaUbicacion;
            AsistenciaAsignada.Text = RecursosApp.Poliza;


            /******* Corriente ********/
            AsistenciaCorrienteContent = (RelativeLayout)FindViewById(Resource.Id.AsistenciaCorrienteContent);
            AsistenciaCorriente = (Switch)FindViewById(Resource.Id.AsistenciaCorriente);
            txtSwitchCorriente = (TextView)FindViewById(Resource.Id.txtSwitchCorriente);
            // Only the corriente panel can show; its switch and label stay hidden, and
            // enviarReporte sends intentoPasar false regardless of the switch.
            AsistenciaCorriente.Visibility = ViewStates.Gone;
            txtSwitchCorriente.Visibility = ViewStates.Gone;
            AsistenciaCorriente.Text = RecursosApp.AVCorrienteP1;



            /****** Cambio de llanta  **********/
            AsistenciaCambioLlanta = (LinearLayout)FindViewById(Resource.Id.AsistenciaCambioLlanta);
            CambioLlantaRefaccion = (Switch)FindViewById(Resource.Id.CambioLlantaRefaccion);
            BirloSeguridad = (Switch)FindViewById(Resource.Id.BirloSeguridad);
            BirloSeguridadMano = (Switch)FindViewById(Resource.Id.BirloSeguridadMano);
            SpinnerBirloSeguridad = (Spinner)FindViewById(Resource.Id.SpinnerBirloSeguridad);
            txtSwitchLlantaRefaccion = (TextView)FindViewById(Resource.Id.txtSwitchLlantaRefaccion);
            txtSwitchBirloSeguridad = (TextView)FindViewById(Resource.Id.txtSwitchBirloSeguridad);
            txtSwitchBirloSeguridadMano = (TextView)FindViewById(Resource.Id.txtSwitchBirloSeguridadMano);

            // All tire switches stay hidden; enviarReporte fixes refaccion and birloMano to true,
            // so only SpinnerBirloSeguridad affects the request.
            txtSwitchLlantaRefaccion.Visibility = ViewStates.Gone;
            CambioLlantaRefaccion.Visibility = ViewStates.Gone;
            txtSwitchBirloSeguridadMano.Visibility = ViewStates.Gone;
            BirloSeguridadMano.Visibility = ViewStates.Gone;
            txtSwitchBirloSeguridad.Visibility = ViewStates.Gone;
            BirloSeguridad.Visibility = ViewStates.Gone;

            /******* Gasolina **********/
            AsistenciaGasolina = (RelativeLayout)FindViewById(Resource.Id.AsistenciaGasolina);
            TextView titulolitro = (TextView)FindViewById(Resource.Id.titulolitro);
            TextView tituloadicionales = (TextView)FindViewById(Resource.Id.tituloadicionales);
            TextView tipogasolina = (TextView)FindViewById(Resource.Id.tipogasolina);

            GasolinalaLitrosadicionales = (Spinner)FindViewById(Resource.Id.GasolinalaLitrosadicionales);
            // The five children are cast to RadioButton by position (84, 90, 95, 97, diesel);
            // enviarReporte maps the same child positions to TipoGasolina values, so reordering
            // them in the layout changes what is sent.
            GasolinalRadioGroup = (RadioGroup)FindViewById(Resource.Id.GasolinalRadioGroup);

            ((RadioButton)GasolinalRadioGroup.GetChildAt(0)).Text = RecursosApp.AVGasolinaGasolina84;
            ((RadioButton)GasolinalRadioGroup.GetChildAt(1)).Text = RecursosApp.AVGasolinaGasolina90;
            ((RadioButton)GasolinalRadioGroup.GetChildAt(2)).Text = RecursosApp.AVGasolinaGasolina95;
            ((RadioButton)GasolinalRadioGroup.GetChildAt(3)).Text = RecursosApp.AVGasolinaGasolina97;
            ((RadioButton)GasolinalRadioGroup.GetChildAt(4)).Text = RecursosApp.AVGasolinaDiesel;

            titulolitro.Text = RecursosApp.AVGasolinaLitros;
            tituloadicionales.Text = RecursosApp.AVGasolinaLitrosAdd;
            tipogasolina.Text = RecursosApp.AVGasolinaTipo;


            /******* Cerrajero  **********/
            AsistenciaContentCerrajero = (LinearLayout)FindViewById(Resource.Id.AsistenciaContentCerrajero);
            CerrajeroSwitchLlavesUbicacion = (Switch)FindViewById(Resource.Id.CerrajeroSwitchLlavesUbicacion);
            CerrajeroSwitchLlavesRobo = (Switch)FindViewById(Resource.Id.CerrajeroSwitchLlavesRobo);
            txtSwitchLlavesUbicacion = (TextView)FindViewById(Resource.Id.txtSwitchLlavesUbicacion);
            txtSwitchLlavesRobo = (TextView)FindViewById(Resource.Id.txtSwitchLlavesRobo);

            // The theft switch stays hidden; enviarReporte derives roboLlaves from the location
            // switch instead.
            CerrajeroSwitchLlavesRobo.Visibility = ViewStates.Gone;
            txtSwitchLlavesRobo.Visibility = ViewStates.Gone;
            CerrajeroSwitchLlavesUbicacion.Text = RecursosApp.AVLlavesP1;


            /*****  Asistencias  ******/

            DisplayMetrics metrics = Resources.DisplayMetrics;
            int width = metrics.WidthPixels;
            int height = metrics.HeightPixels;

            int dimensionInPixelSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 40, Resources.DisplayMetrics);

            // asistencia cambio de llanta
            string[] ArrayLlantasOpciones = { RecursosApp.AVLlantasP1, RecursosApp.AVLlantasSI, RecursosApp.AVLlantasNO, RecursosApp.AVLlantasNoRequiero};
            // Position 0 is a prompt entry: enviarReporte rejects it, and treats position 2
            // (AVLlantasNO) as no security lug nut.
            ArrayAdapter<string> adapterBirloSeg = new ArrayAdapter<string>(this, Resource.Layout.cutom_spinner_item, ArrayLlantasOpciones);
            SpinnerBirloSeguridad.Adapter = adapterBirloSeg;
            //// fin asistencia cambio de llanta

            //// asistencia gasolina
            string[] OpcionesLitrosAdicionales = { "1", "2", "3", "4" };
            // Position p in this adapter is sent as p + 1 litres, which matches the visible text
            // only while the options stay "1" to "4" in order.
            ArrayAdapter<string> adapterLtrAdic = new ArrayAdapter<string>(this, Resource.Layout.cutom_spinner_item, OpcionesLitrosAdicionales);
            this.GasolinalaLitrosadicionales.Adapter = adapterLtrAdic;
            ///  fin asistencia gasolina

            List<ViewGroup> all = new List<ViewGroup>
            {
                AsistenciaCorrienteContent,
                (ViewGroup) AsistenciaCambioLlanta,
                AsistenciaGasolina,
                AsistenciaContentCerrajero
            };

            // Enum.GetValues yields values sorted by their underlying numbers; the ElementAt
            // lookup below depends on that order lining up with asistenciasList shifted by one.
            listTipoAsistencia = Enum.GetValues(typeof(TipoAsistencia)).Cast<TipoAsistencia>();
            // Position 0 is the generic prompt and 1 the tow truck; positions 2 to 5 line up with
            // the four panels in all.
            asistenciasList = new List<string>
            {
                RecursosApp.AVSeleccionarAsistencia,
                RecursosApp.AVSeleccionarGrua,
                 RecursosApp.AVSeleccionarCorriente,
                 RecursosApp.AVSeleccionarLlantas,
                 RecursosApp.AVSeleccionarGasolina,
                 RecursosApp.AVSeleccionarCerrajero

            };


            // Every panel is hidden first so that exactly one is made visible below.
            foreach (var view in all) //view group ocultando LayOuts
            {
                view.Visibility = ViewStates.Gone;
            }
           

           
            // Exact, case-sensitive match against the localized titles; -1 when the title is not
            // found.
            var indexLayout = asistenciasList.IndexOf(tipoAsistencia);

            // Example: the gasolina title at index 4 shows all[2], AsistenciaGasolina. An index
            // below 2 (prompt, tow truck or no match) gives a negative index and an
            // ArgumentOutOfRangeException, so only the four panel titles can open this screen.
            all[indexLayout - 2].Visibility = ViewStates.Visible;

            // Example: index 4 takes the value at position 3 of the enum. A branch in
            // enviarReporte runs only if that value's name matches one of the four names it
            // compares.
            asistencia = listTipoAsistencia.ElementAt(indexLayout-1).ToString();

         

            // The km field stays hidden and reportar always sends km as "0".
            AsistenciaEditTextKm.Visibility = ViewStates.Gone;
            AsistenciaPoliza1.Text = plz.Alias;

            // Each switch gets its own ChangeSiNoSwitch, bound to the label shown beside it.
            AsistenciaCorriente.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchCorriente));
            CambioLlantaRefaccion.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchLlantaRefaccion));
            BirloSeguridad.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchBirloSeguridad));
            BirloSeguridadMano.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchBirloSeguridadMano));
            CerrajeroSwitchLlavesUbicacion.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchLlavesUbicacion));
            CerrajeroSwitchLlavesRobo.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchLlavesRobo));

            // Names are prefilled only when the policy carries a first name; both surnames are
            // then copied even if they are empty.
            if (!string.IsNullOrEmpty(plz.Nombre))
            {
                AsistenciaEditTextNombre.Text = plz.Nombre;
                AsistenciaEditTextApellidoM.Text = plz.AMaterno;
                AsistenciaEditTextApellidoP.Text = plz.APaterno;
            }
        }



        /// <summary>
        /// Validates the driver names, then chooses tipoAsistencia and a type-specific answers
        /// object by comparing asistencia with enum names, and passes them to reportar. Each failed
        /// check shows an alert and returns without sending. If no branch matches, the Gasolina
        /// default is sent with null preguntas.
        /// </summary>
        private void enviarReporte()
        {

            //el idtipobeneficio = tipo de asistencia reporte
            //enum asistencias
            //enum Tipo Lugar EMergencias
            TipoAsistencia tipoAsistencia = TipoAsistencia.Gasolina;
            // Nothing in this method changes tipolugar, so every report is sent with TALLER.
            TipoLugar tipolugar = TipoLugar.TALLER;

            object preguntas = null;



            // IsNullOrEmpty lets a name made only of spaces pass.
            if (string.IsNullOrEmpty(AsistenciaEditTextNombre.Text))
            {

                alert = new Alert().Aviso(RecursosApp.AVValNombre, this);
                alert.Show();
                return;
            }

            // The maternal surname is not checked, so it may be sent empty.
            if (string.IsNullOrEmpty(AsistenciaEditTextApellidoP.Text))
            {
                alert = new Alert().Aviso(RecursosApp.AVApellidoP, this);
                alert.Show();
                return;
            }



            // At most one branch can match, because asistencia holds a single enum name.
            if (asistencia.Equals(TipoAsistencia.AsistenciaVialCorriente.ToString()))
            {
                tipoAsistencia = TipoAsistencia.AsistenciaVialCorriente;
                var corriente = AsistenciaCorriente.Checked;
                preguntas = new AVQPasoCorriente()
                {
                    intentoPasar = false

                };
            }

            if (asistencia.Equals(TipoAsistencia.Gasolina.ToString()))
            {
                tipoAsistencia = TipoAsistencia.Gasolina;
                // With no button checked, CheckedRadioButtonId is -1, FindViewById returns null
                // and IndexOfChild gives -1, which triggers the alert.
                var indx = GasolinalRadioGroup.IndexOfChild(FindViewById(GasolinalRadioGroup.CheckedRadioButtonId));
                if (indx == -1)
                {
                    alert = new Alert().Aviso(RecursosApp.AVValGasolinaTipo, this);
                    alert.Show();
                    return;
                }

                // Each child index 0 to 4 overwrites this preset; for example, the third button
                // (index 2) gives GASOLINA_95, and the enum name is sent as text.
                TipoGasolina tipogas = TipoGasolina.DIESEL;
                if (indx == 0)
                {
                    tipogas = TipoGasolina.Magna;
                }
                else if (indx == 1)
                {
                    tipogas = TipoGasolina.Premium;
                }
                else if (indx == 2)
                {
                    tipogas = TipoGasolina.GASOLINA_95;
                }
                else if (indx == 3)
                {
                    tipogas = TipoGasolina.GASOLINA_97;
                }
                else if (indx == 4)
                {
                    tipogas = TipoGasolina.DIESEL;
                }


                // The spinner position is turned into a string and parsed back, giving the same
                // integer; adding 1 turns the zero-based position into the option shown, so
                // position 2 ("3") sends 3.
                preguntas = new AVQGasolina()
                {
                    litrosAdicionales = int.Parse(GasolinalaLitrosadicionales.SelectedItemPosition.ToString()) + 1,
                    tipoGasolina = tipogas.ToString()

                };






            }

            if (asistencia.Equals(TipoAsistencia.AsistenciaVialLlanta.ToString()))
            {
                // Positions 1 (AVLlantasSI) and 3 (AVLlantasNoRequiero) both leave birloSeg true;
                // only position 2 sets it false.
                int ind1 = SpinnerBirloSeguridad.SelectedItemPosition;
                bool birloSeg= true;
                if (ind1 == 0)
                {
                    alert = new Alert().Aviso(RecursosApp.AVValBirlo, this);
                    alert.Show();
                    return;
                }
                if (ind1 == 2)
                {
                    birloSeg = false;
                }
                tipoAsistencia = TipoAsistencia.AsistenciaVialLlanta;
                // Both values are constant because their switches are hidden in OnCreate.
                bool refaccion = true;
                bool birloMano = true;
                preguntas = new AVQLlantas()
                {
                    refaccionBuenEstado = refaccion,
                    birloSeguridad = birloSeg,
                    birloSeguridadMano = birloMano
                };
            }

            if (asistencia.Equals(TipoAsistencia.Cerrajero.ToString()))
            {
                tipoAsistencia = TipoAsistencia.Cerrajero;
                // The robo switch value is read into error but not sent.
                bool llavesDentro = CerrajeroSwitchLlavesUbicacion.Checked;
                bool error = CerrajeroSwitchLlavesRobo.Checked;

                var adicional = new AVQLlaves();
                adicional.llavesDentro = llavesDentro;

                // roboLlaves is always the negation of llavesDentro: keys inside the car gives
                // false, otherwise true.
                if (llavesDentro == true)
                {
                    adicional.roboLlaves = false;
                }
                else
                {
                    adicional.roboLlaves = true;
                }
                preguntas = adicional;
            }
            //realiza la peteicion
            reportar(tipoAsistencia, tipolugar, preguntas);
        }

        
        /// <summary>
        /// Shows a loading indicator, builds a DatosAVQRestRequest from the form, the policy, the
        /// device and the location, awaits asistenciaAVQ, maps the answer to a Siniestro and
        /// returns both through finish. Because the method is async void, any failure is handled by
        /// the catch blocks here. On failure the activity stays open with the form intact, so the
        /// user can tap again.
        /// </summary>
        async void reportar(TipoAsistencia tipoAsistencia, TipoLugar tipoLugar, object preguntas)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();


            try
            {
                var sharedPref1 = PreferenceManager.GetDefaultSharedPreferences(this);
                // If no token was ever stored under "pusk_token", an empty string is sent.
                string credential = sharedPref1.GetString("pusk_token", "");


                string idEquipment = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                // The phone number comes from configuration stored under the app's personal
                // folder.
                Telefono celular = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefono();
                // The Android ID is sent as the request uuid.
                string deviceId = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                IEmergencias serviceEmergencia = new Emergencias();

                DatosAVQRestRequest reportEmergencia = new DatosAVQRestRequest();

                reportEmergencia.nombreCond = AsistenciaEditTextNombre.Text;
                reportEmergencia.apCond = AsistenciaEditTextApellidoP.Text;
                reportEmergencia.amCond = AsistenciaEditTextApellidoM.Text;
                reportEmergencia.inciso = plz.Inciso;
                // ToString follows the current culture; Replace turns a comma decimal separator
                // into a period, so 19,4326 becomes "19.4326".
                reportEmergencia.latitud = this.UbicacionLatitude.ToString().Replace(",", ".");
                reportEmergencia.longitud = this.UbicacionLonguitude.ToString().Replace(",", ".");
                reportEmergencia.poliza = plz.Numero;

                reportEmergencia.pushToken = credential;
                reportEmergencia.telefono = celular.NoTelefono;
                reportEmergencia.tipoBeneficio = tipoAsistencia;
                reportEmergencia.tipoDispositivo = TipoDispositivoEnum.Android;
                reportEmergencia.uuid = deviceId;
                reportEmergencia.tipoLugar = tipoLugar;
                // Fixed to "0" to match the hidden km field.
                reportEmergencia.km = "0";
                reportEmergencia.referencia = AsistenciaEditTextReferencia.Text;
                reportEmergencia.preguntas = preguntas;

                RespuestaAVQ apServ = await serviceEmergencia.asistenciaAVQ(reportEmergencia);

                // The provider name becomes asignado and the provider id becomes claveAjustador;
                // the report number fills both numReporte and reporte, and telefono is left blank.
                Siniestro sn = new Siniestro
                {
                    asignado = apServ.nombreProv,
                    claveAjustador = apServ.idProv,
                    poliza = plz.Numero,
                    inciso = plz.Inciso,
                    telefono = "",
                    numReporte = apServ.reporte,
                    reporte = apServ.reporte
                };


                // finish only requests that the activity close, so Dismiss on the next line still
                // runs.
                finish(sn, apServ);
                await progress.Dismiss();
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                // The service's own message is shown as is.
                new Alert().Aviso(se.Message, this).Show();
            }
            catch (Exception)
            {
                await progress.Dismiss();
                // Any other exception gets the generic message built by ConfApp.
                new Alert().Aviso(ConfApp.MSJ_GENERICO("enviar la emergencia"), this).Show();
                // aqui manda un generico no se puede enviar el reporte
            }

        }


        /// <summary>
        /// The toolbar up arrow behaves like back: the caller receives Result.Ok with an empty
        /// Siniestro and RespuestaAVQ rather than Result.Canceled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                finish(new Siniestro(), new RespuestaAVQ());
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
        /// Serializes both objects to JSON under "siniestroAVQ" and "respuestaAVQ" and echoes the
        /// latitude and longitude strings exactly as received, not the period-formatted ones. It is
        /// separate from Activity.Finish, which it calls at the end.
        /// </summary>
        public void finish(Siniestro siniestro, RespuestaAVQ response)
        {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("siniestroAVQ", JsonConvert.SerializeObject(siniestro));
            returnIntent.PutExtra("respuestaAVQ", JsonConvert.SerializeObject(response));
            returnIntent.PutExtra("latitudSend", latitud);
            returnIntent.PutExtra("longitudSend", longitud);



            // Every path through here reports Result.Ok, whether a report was sent or not.
            SetResult(Result.Ok, returnIntent);

            Finish();
        }

        /// <summary>
        /// base.OnBackPressed is not called; finish closes the activity after setting the result.
        /// </summary>
        public override void OnBackPressed()
        {
            this.finish(new Siniestro(), new RespuestaAVQ());
        }
    }
}
