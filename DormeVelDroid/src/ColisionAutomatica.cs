/*
 * Collects a collision report for the policy passed in by the caller, submits it through the
 * emergency service and returns the outcome as the activity result. OnCreate decodes the policy
 * and the coordinates from intent extras, fills the brand and colour spinners from a local
 * catalogue and wires the yes/no switches. The report button runs enviarColision, which stops at
 * the first failing check with an alert, then awaits the service and hands the response to finish.
 * Back, the toolbar home button and a successful report all leave through finish, which always
 * sets Result.Ok with two JSON extras.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using Android.Provider;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.DB.Entities;
using DormeVel.Rest.Modelo.Colision;
using Newtonsoft.Json;

namespace DormeVel.Droid
{
    [Activity(Label = "Colisión automatica", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ColisionAutomatica : AppCompatActivity {

        /// <summary>
        /// Items for the "how it happened" spinner; index 0 is a prompt, so only positions 1 to 3
        /// pass validation, and the position itself is sent as comoOcurrio.
        /// </summary>
        string[] arrayOcurrio;
        /// <summary>
        /// Brand IDs that line up with the brand spinner minus its prompt item: spinner position n
        /// maps to marcasKey[n - 1], so position 3 reads marcasKey[2].
        /// </summary>
        System.Collections.Generic.List<string> marcasKey;
        /// <summary>
        /// Colour IDs, offset by one from the colour spinner in the same way as marcasKey.
        /// </summary>
        System.Collections.Generic.List<string> coloresKey;
        /// <summary>
        /// Policy decoded from the "objectPoliza" extra; it supplies the prefilled driver name, and
        /// the number and inciso used in both the request and the result.
        /// </summary>
        DormeVel.Modelo.Configuracion.Poliza plz;
        String lbl_nombre = DormeVel.ResX.RecursosApp.ColisionPreguntaNombre;
        String lbl_apellidosM = DormeVel.ResX.RecursosApp.ColisionPreguntaApellidoM;
        String lbl_apellidosP = DormeVel.ResX.RecursosApp.ColisionPreguntaApellidoP;
        String lbl_placa = DormeVel.ResX.RecursosApp.ColisionPreguntaPlacas;
        String lbl_referencia = DormeVel.ResX.RecursosApp.ColisionPreguntaReferencia;
        /// <summary>
        /// Coordinates as received in the caller's "latitud" and "longitud" extras; commas become
        /// dots only when the request is built.
        /// </summary>
        string latitudUbicacion;
        string longitudUbicacion;
        EditText ColisionEditTextNombre;
        EditText ColisionEditTextApellidoP;
        EditText ColisionEditTextApellidoM;
        EditText ColisionEditTextPlacas;
        EditText ColisionEditTextReferncia;
        Spinner ColisionSpinnerMarca;
        Spinner ColisionSpinnerColor;
        Spinner ColisionSpinnerOcurrio;
        Switch ColisionSWLesionados;
        Switch ColisionSwTercero;
        Switch ColisionSwGrua;
        TextView txtSwitchLesionados;
        TextView  txtSwitchTercero;
        TextView txtSwitchGrua;
        TextView ColisionTextRFecha;
        DatePicker ColisionDatePicker;
        TimePicker ColisionTimePicker;
        Button BtnReportar;
        RelativeLayout ColisionRLDatosTercero;
        protected override void OnCreate(Bundle savedInstanceState) {


            base.OnCreate(savedInstanceState);
            // Create your application here
            var json = this.Intent.GetStringExtra("objectPoliza");
            // plz is read below without a null check, so this extra has to hold a policy object.
            plz = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(json);
            this.latitudUbicacion = this.Intent.GetStringExtra("latitud");
            this.longitudUbicacion = this.Intent.GetStringExtra("longitud");

            Title = DormeVel.ResX.RecursosApp.ColisionAutTitulo;
            SetContentView(Resource.Layout.Colision);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The catalogue is opened on the app's personal folder and is read only here, to fill
            // the two spinners.
            DormeVel.Servicios.ICatalogos catalogo = new Catalogos(System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal));

            ColisionEditTextNombre = (EditText)FindViewById(Resource.Id.ColisionEditTextNombre);
            ColisionEditTextApellidoP = (EditText)FindViewById(Resource.Id.ColisionEditTextNombreTercero);
            ColisionEditTextApellidoM = (EditText)FindViewById(Resource.Id.ColisionEditTextAMTercero);
            ColisionEditTextPlacas = (EditText)FindViewById(Resource.Id.ColisionEditTextPlacasTercero);
            ColisionEditTextReferncia = (EditText)FindViewById(Resource.Id.ColisionEditTextRefencia);

            ColisionSpinnerMarca = (Spinner)FindViewById(Resource.Id.ColisionSpinnerMarca);
            ColisionSpinnerColor = (Spinner)FindViewById(Resource.Id.ColisionSpinnerColor);

            ColisionSpinnerOcurrio = (Spinner)FindViewById(Resource.Id.ColisionSpinnerOcurrio);

            ColisionSWLesionados = (Switch)FindViewById(Resource.Id.ColisionSWLesionados);
            ColisionSwTercero = (Switch)FindViewById(Resource.Id.ColisionSwTercero);
            ColisionSwGrua = (Switch)FindViewById(Resource.Id.ColisionSwGrua);
            txtSwitchLesionados = (TextView)FindViewById(Resource.Id.txtSwitchLesionados);
            txtSwitchTercero = (TextView)FindViewById(Resource.Id.txtSwitchTercero);
            txtSwitchGrua = (TextView)FindViewById(Resource.Id.txtSWitchGrua);

            ColisionDatePicker = (DatePicker)FindViewById(Resource.Id.ColisionDatePicker);
            ColisionTimePicker = (TimePicker)FindViewById(Resource.Id.ColisionTimePicker);

            BtnReportar = (Button)FindViewById(Resource.Id.btnReportarColision);
            ColisionRLDatosTercero = (RelativeLayout)FindViewById(Resource.Id.ColisionRLDatosTercero);
            ColisionTextRFecha = (TextView)FindViewById(Resource.Id.ColisionTextRFecha);
            ColisionTextRFecha.Text = DormeVel.ResX.RecursosApp.ColisionPreguntaFechaHora;
            // The third-party fields start hidden; the tercero switch listener below is given this
            // layout through addViewsOnTrue.
            ColisionRLDatosTercero.Visibility = ViewStates.Gone;
            ColisionDatePicker = (DatePicker)FindViewById(Resource.Id.ColisionDatePicker);

            ColisionEditTextNombre.Hint = lbl_nombre;
            ColisionEditTextApellidoP.Hint = lbl_apellidosP;
            ColisionEditTextApellidoM.Hint = lbl_apellidosM;
            ColisionEditTextPlacas.Hint = lbl_placa;
            ColisionEditTextReferncia.Hint = lbl_referencia;

            // The driver name fields are prefilled only when the policy carries a name; otherwise
            // the user must type the name and paternal surname before validation lets the report
            // through.
            if (!string.IsNullOrEmpty(plz.Nombre))
            {
                ColisionEditTextNombre.Text = plz.Nombre;
                ColisionEditTextApellidoM.Text = plz.AMaterno;
                ColisionEditTextApellidoP.Text = plz.APaterno;

            }

            // Each switch gets a status label that starts with the "no" text; the listeners below
            // are each built around one of these labels.
            txtSwitchLesionados.Text = DormeVel.ResX.RecursosApp.SwitchNo;
            txtSwitchTercero.Text = DormeVel.ResX.RecursosApp.SwitchNo;
            txtSwitchGrua.Text = DormeVel.ResX.RecursosApp.SwitchNo;

            ColisionSWLesionados.Text = DormeVel.ResX.RecursosApp.ColisionPreguntaLesionados;
            ColisionSWLesionados.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchLesionados));
            ColisionSwGrua.SetOnCheckedChangeListener(new ChangeSiNoSwitch(txtSwitchGrua));
            ColisionSwGrua.Text = DormeVel.ResX.RecursosApp.ColisionPreguntaGrua;

            ChangeSiNoSwitch terceroChange = new ChangeSiNoSwitch(txtSwitchTercero);
            // Only the tercero listener is given extra views, so the third-party block is tied to
            // this switch alone.
            terceroChange.addViewsOnTrue(new System.Collections.Generic.List<View> { ColisionRLDatosTercero });
            ColisionSwTercero.Text = DormeVel.ResX.RecursosApp.ColisionLabelTerceros;
            ColisionSwTercero.SetOnCheckedChangeListener(terceroChange);

            var marcas = catalogo.obtenerMarcas();
            var tmpMarca = new System.Collections.Generic.List<string>();
            // The prompt entry goes first, which is why marcasKey lags the spinner by one and
            // position 0 means nothing was chosen.
            tmpMarca.Add(DormeVel.ResX.RecursosApp.ColisionValMarca);
            this.marcasKey = new System.Collections.Generic.List<string>();
            foreach(Marca item in marcas){
                tmpMarca.Add(item.MARCA);
                this.marcasKey.Add(item.ID_MARCA);
            }

            var colores = catalogo.obtenerColores();
            var tmpColores = new System.Collections.Generic.List<string>();
            tmpColores.Add(DormeVel.ResX.RecursosApp.ColisionValColor);
            this.coloresKey = new System.Collections.Generic.List<string>();
            foreach(TColor item in colores){
                tmpColores.Add(item.COLOR);
                this.coloresKey.Add(item.ID_COLOR);
            }

            // The adapters take tmpMarca and tmpColores, which include the prompt; the key lists
            // do not.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, tmpMarca);
            ColisionSpinnerMarca.Adapter = adapter;

            ArrayAdapter<string> adapterColor = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, tmpColores);
            ColisionSpinnerColor.Adapter = adapterColor;

            arrayOcurrio = new string[]{
            DormeVel.ResX.RecursosApp.ColisionPreguntaOcurrio,
            DormeVel.ResX.RecursosApp.ColisionOcurrioOp1,
            DormeVel.ResX.RecursosApp.ColisionOcurrioOp2,
            DormeVel.ResX.RecursosApp.ColisionOcurrioOp3
            };

            ArrayAdapter<string> adapter2 = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, arrayOcurrio);
            ColisionSpinnerOcurrio.Adapter = adapter2;

            BtnReportar.Text = DormeVel.ResX.RecursosApp.Reportar;
            // enviarColision is async void, so the click handler does not wait for the submission
            // to finish.
            BtnReportar.Click += delegate
            {
                enviarColision();
            };
        }

        /// <summary>
        /// Each failed check shows one alert and returns, so the user sees only the first problem.
        /// The order is name, paternal surname, then third-party brand, colour and plates, then how
        /// it happened, and last the date window.
        /// </summary>
        private async void enviarColision(){
            // Nombre
            if (string.IsNullOrEmpty(ColisionEditTextNombre.Text))
            {
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValNombreVacio,this);
                aler_d.Show();
                return;
            }

            // Apellido Paterno
            if (string.IsNullOrEmpty(ColisionEditTextApellidoP.Text))
            {
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValApellidoPVacio, this);
                aler_d.Show();
                return;
            }

            // Validacion de tercero
            var colisionTercero = new DormeVel.Rest.Modelo.Colision.ColisionTercero();
            // The third-party checks run only when the switch is on; when it is off,
            // colisionTercero is still attached to the report with its fields left unset.
            if (ColisionSwTercero.Checked)
            {

                // Position 0 is the prompt item, so it counts as no brand chosen.
                if(ColisionSpinnerMarca.SelectedItemPosition == 0){
                    var alert = new Alert();
                    var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValMarca, this);
                    aler_d.Show();
					return;
                }

                if (ColisionSpinnerColor.SelectedItemPosition == 0)
					{
						var alert = new Alert();
						var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValColor, this);
						aler_d.Show();
						return;
					}

                    if (string.IsNullOrEmpty(ColisionEditTextPlacas.Text))
                    {
                        var alert = new Alert();
                        var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValPlaca, this);
                        aler_d.Show();
                        return;
                    }

                // Asignando datos al Objeto
                colisionTercero.marca = this.marcasKey[ColisionSpinnerMarca.SelectedItemPosition - 1];
                colisionTercero.color = this.coloresKey[ColisionSpinnerColor.SelectedItemPosition - 1];
                colisionTercero.placas = ColisionEditTextPlacas.Text;

            }

            // Como Ocurrio
            if (ColisionSpinnerOcurrio.SelectedItemPosition == 0)
            {
                // Position 0 is the question prompt, so a real answer is 1, 2 or 3.
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValOcurrio, this);
                aler_d.Show();
                return;
            }

            // Validacion de fecha
            var d = DateTime.Now;
            // The incident time is the picker's date value plus the picked hour and minute, e.g.
            // hour 14 and minute 30 give that date at 14:30 when the date value holds no time of
            // day.
            var horaFinal = ColisionDatePicker.DateTime.AddHours(ColisionTimePicker.Hour).AddMinutes(ColisionTimePicker.Minute);
            // An incident time later than now is rejected.
            if (d < horaFinal)
            {
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValFecha, this);
                aler_d.Show();

                return;
            }

            // Reports more than three days old are refused: if now is day 10 at 12:00, the limit
            // is day 7 at 12:00, so day 7 at 11:59 fails while 12:01 passes.
            var maximaFecha = DateTime.Now.AddDays(-3);
            if (horaFinal < maximaFecha)
            {
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionValFechaMenor, this);
                // Only this alert offers a call button, which opens the dialer with the number
                // filled in but does not place the call; the negative button just closes the
                // alert.
                aler_d.SetPositiveButton(DormeVel.ResX.RecursosApp.ColisionLlamar, (sender, e) => {
                    var uri = Android.Net.Uri.Parse("tel:015550000");
                    var intent = new Intent(Intent.ActionDial, uri);
                    this.StartActivity(intent);
                });
                aler_d.SetNegativeButton(DormeVel.ResX.RecursosApp.Aceptar, (sender, e) => {
                });
                aler_d.Show();
                return;
            }

            // The date parts are read from the pickers, not from horaFinal, so they are exactly
            // what the user selected.
            var dia = ColisionDatePicker.DateTime.Day.ToString();
            var mes = ColisionDatePicker.DateTime.Month.ToString();
            var ano = ColisionDatePicker.DateTime.Year.ToString();
            var hora = ColisionTimePicker.Hour.ToString();
            var minuto = ColisionTimePicker.Minute.ToString();

            // Day comes first and nothing is zero-padded: day 5, month 3, hour 9 and minute 7 give
            // "5/3/", then the year, then " 9:7".
            String fechaHora = dia + "/" + mes + "/" + ano + " " + hora + ":" + minuto;

            var colisionAut = new DormeVel.Rest.Modelo.Colision.ColisionAut();
            // The tercero flag is sent next to colisionTercero, so a report with unset third-party
            // fields carries tercero false.
            colisionAut.tercero = ColisionSwTercero.Checked;
            colisionAut.colisionTercero = colisionTercero;
            // Sends the raw spinner position (1 to 3), not the option text.
            colisionAut.comoOcurrio = ColisionSpinnerOcurrio.SelectedItemPosition;
            colisionAut.grua = ColisionSwGrua.Checked;
            colisionAut.lesionados = ColisionSWLesionados.Checked;
            colisionAut.fechaHora = fechaHora;

            // The loading dialog opens before the try, and every branch below dismisses it.
            var progress = new AlertLoading(this);
            progress.loading();

            try
            {
                // The push token comes from the default shared preferences under "pusk_token" and
                // is empty if it was never stored.
                var pushToken = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).GetString("pusk_token", "");
                // The device identifier is the Android ID from secure settings; imei below reads
                // the same setting.
                var uuid = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                Telefono telefono = new TelefonoConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefono();
                var imei = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                var service = new DormeVel.Servicios.Emergencias();

                DatosAVQRestRequest request = new DatosAVQRestRequest();
                request.nombreCond = ColisionEditTextNombre.Text;
                request.apCond = ColisionEditTextApellidoP.Text;
                request.amCond = ColisionEditTextApellidoM.Text;
                request.inciso = plz.Inciso;
                // Replacing commas turns a decimal-comma value such as "19,43" into "19.43"; a
                // missing coordinate extra makes this throw, and the error lands in the general
                // catch.
                request.latitud = latitudUbicacion.Replace(",", ".");
                request.longitud = longitudUbicacion.Replace(",", ".");
                request.poliza = plz.Numero;
                request.pushToken = pushToken;
                request.telefono = telefono.NoTelefono;
                request.tipoBeneficio = DormeVel.Servicios.Asistencia.TipoAsistencia.PREGUNTAS_COLISION; // 5 COLISION
                request.tipoDispositivo = Rest.Modelo.TipoDispositivoEnum.PlatformAndroid; // Android
                request.uuid = uuid;
                request.tipoLugar = DormeVel.Servicios.Asistencia.TipoLugar.PERIFERICO; // 0 PERIFERICO
                request.km = "0";
                request.referencia = ColisionEditTextReferncia.Text;
                request.preguntas = colisionAut;
                // The result is built only after this await succeeds; a ServiceException or any
                // other failure skips to the catches, which close the dialog.
                RespuestaAVQ response = await service.colision(request);

                Siniestro siniestro = new Siniestro();
                siniestro.asignado = response.nombreProv;
                siniestro.claveAjustador = response.idProv;
                siniestro.poliza = plz.Numero;
                siniestro.inciso = plz.Inciso;
                siniestro.telefono = "";
                // numReporte and reporte both take the report number; telefono is left empty, and
                // the provider's name and ID fill asignado and claveAjustador.
                siniestro.numReporte = response.reporte;
                siniestro.reporte = response.reporte;
                // finish closes the activity before the loading dialog is dismissed.
                this.finish(siniestro, response);
                await progress.Dismiss();

            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                // A ServiceException's own message is shown to the user; every other exception
                // gets the generic resource message instead.
                await progress.Dismiss();
                var alert = new Alert();
                var aler_d = alert.Aviso(se.Message, this);
                aler_d.Show();
            }
            catch (System.Exception e)
            {
                await progress.Dismiss();
                var alert = new Alert();
                var aler_d = alert.Aviso(DormeVel.ResX.RecursosApp.ColisionEMensaje, this);
                aler_d.Show();
            }

        }

        /// <summary>
        /// Back leaves through finish with empty objects, so the caller still receives Result.Ok
        /// and must look at the extras to tell a cancel from a report.
        /// </summary>
        public override void OnBackPressed()
        {
            RespuestaAVQ resp = new RespuestaAVQ();
            Siniestro siniestro = new Siniestro();
            this.finish(siniestro, resp);

        }

        /// <summary>
        /// Serializes both objects to JSON under "siniestroAVQ" and "respuestaAVQ", sets Result.Ok
        /// and closes; every exit path of this screen goes through here.
        /// </summary>
        public void finish(Siniestro siniestro,RespuestaAVQ response)
        {
            Intent intents = new Intent();
            intents.PutExtra("siniestroAVQ", JsonConvert.SerializeObject(siniestro));
            intents.PutExtra("respuestaAVQ", JsonConvert.SerializeObject(response));
            this.SetResult(Result.Ok, intents);
            base.Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            // The toolbar up button behaves like back: empty objects, Result.Ok, and the event is
            // reported as handled.
            if (item.ItemId == Android.Resource.Id.Home) {
                Siniestro siniestro = new Siniestro();
                RespuestaAVQ response = new RespuestaAVQ();
                this.finish(siniestro, response);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // Forces a full garbage collection after the activity is torn down.
            System.GC.Collect();
        }
    }
}
