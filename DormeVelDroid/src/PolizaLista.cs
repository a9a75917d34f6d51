/*
 * Lists the saved policies and acts on the tapped one according to the "accion" string extra given
 * at launch. OnCreate sets the toolbar title from accion, loads the policies from PolizaConf and
 * binds them to a ListView, and a tap passes the policy with accion to accionPoliza. Some actions
 * fetch data from a service and open a detail screen with the results as JSON extras, while
 * "eliminar" asks for confirmation before deleting. Selection-style actions return the chosen
 * policy to the caller through SetResult and close. On back or up, cerrar returns an empty string
 * under the same extra key for most of those actions, so the caller still receives Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using System;
using Android.Views;
using Android.Widget;
using ZXing;
using DormeVel.Rest.Modelo.Telvanex;
using Newtonsoft.Json;
using System.Collections.Generic;
using Android.Graphics;
using static Android.Widget.AdapterView;
using Android.Runtime;
using Java.Util.Logging;
using DormeVel.DB.Entities;

namespace DormeVel.Droid
{
    [Activity(Label = " ", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PolizaLista : AppCompatActivity
    {
        /// <summary>
        /// Mode string from the launching intent, set only in OnCreate. It decides the title, what
        /// a tap does, which extra key is returned and how back behaves.
        /// </summary>
        private string accion;
        public LinearLayout mainP;
        /// <summary>
        /// Shared by several methods to build result or navigation intents; each path that uses it
        /// assigns it first.
        /// </summary>
        private Intent intent;
        /// <summary>
        /// Supplies the stored language choice that the delete confirmation checks.
        /// </summary>
        private PrefManager pref;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            pref = new PrefManager(this);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ConfiguracionPolizaListaActividad);

            mainP = FindViewById<LinearLayout>(Resource.Id.MainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);

            // Values with no branch here, such as "recibos" or a missing extra, get the generic
            // policies title.
            accion = Intent.GetStringExtra("accion");
            if (accion == "editar")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.EditarPoliza;
            }
            else if (accion == "eliminar")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.EliminarPoliza;
            }
            else if (accion == "detalle")
            {
                // "detalle" reuses the edit-policy title.
                toolbar.Title = DormeVel.ResX.RecursosApp.EditarPoliza;
            }
            else if (accion == "alarma")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.AlarmaVelocidad;
            }
            else if (accion == "deteccion")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.DeteccionMovimiento2;
            }
            else if (accion == "geo")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Geolocalizacion;
            }
            else if (accion == "asistenciaVial")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Asistencia;
            }
            else if (accion == "asistenciaGrua")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Grua;
            }
            else if (accion == "asistenciaCerrajero")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Cerrajero;
            }
            else if (accion == "emergencia")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Emergencia;
            }
            else if (accion == "robo")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.ReportarRobo;
            }
            else if (accion == "pagoPoliza")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Pagos;
            }
            else if (accion == "pagoDeducible")
            {
                // This title is a literal string, not a resource.
                toolbar.Title = "Deducibles";
            }
            else if(accion == "seleccionarAjustador")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.SeleccionarPoliza;
            }
            else if (accion == "colision")
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Colision;
            }
            else
            {
                toolbar.Title = DormeVel.ResX.RecursosApp.Polizas;
            }

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            
            // If loading fails, an alert is shown, and the list gets neither an adapter nor a
            // click handler.
            try
            {
                DormeVel.Servicios.Configuracion.IPolizaConf polizaConf = new DormeVel.Servicios.Configuracion.PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                List<DormeVel.Modelo.Configuracion.Poliza> polizas = polizaConf.obtenerPolizas();

                var polizaLista = FindViewById<ListView>(Resource.Id.polizaListaView);

                // The handler captures the polizas list, so a tap position matches a policy for as
                // long as the adapter shows its items in list order.
                polizaLista.ItemClick += delegate (object sender, ItemClickEventArgs e)
                {

                    DormeVel.Modelo.Configuracion.Poliza objecto = (DormeVel.Modelo.Configuracion.Poliza)polizas[e.Position];
                    accionPoliza(accion, objecto);
                };

                var adapter = new PolizasListAdapter(this, polizas);
                polizaLista.Adapter = adapter;

            }
            catch (DormeVel.Exceptions.ServiceException ex)
            {
                new Alert().Aviso(ex.Message, this).Show();
            }
            catch (Exception ex)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajeNoInformacion), this).Show();
            }
        }

        /// <summary>
        /// Used for "seleccionarAjustador". consultaSiniestroAbierto is awaited first. Only if it
        /// completes without throwing is the policy returned under "polizaAjustador" with Result.Ok
        /// and the screen closed. A ReporteAbiertoException, or any other failure, shows its
        /// message and leaves the list open for another choice.
        /// </summary>
        private async void evaluarAjustadior(DormeVel.Modelo.Configuracion.Poliza poliza) 
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            try
            {
                DormeVel.Servicios.Informacion.IPolizaDetalle polizaDetalle = new DormeVel.Servicios.Informacion.PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));

                await polizaDetalle.consultaSiniestroAbierto(poliza.Numero, poliza.Inciso);
                intent = new Intent();
                intent.PutExtra("polizaAjustador", JsonConvert.SerializeObject(poliza));
                SetResult(Android.App.Result.Ok, intent);
                Finish();
                await progress.Dismiss();
            }
            catch (DormeVel.Exceptions.ReporteAbiertoException ex)
            {
                new Alert().Aviso(ex.Message, this).Show();
                await progress.Dismiss();
            }
            catch (DormeVel.Exceptions.ServiceException ex)
            {
                new Alert().Aviso(ex.Message, this).Show();
                await progress.Dismiss();
            }
            catch (Exception ex)
            {
                new Alert().Aviso(ex.Message, this).Show();
                await progress.Dismiss();
            }
        }

        /// <summary>
        /// Runs the work for the tapped policy while a loading dialog is shown. Branches that use a
        /// service await the call before they dismiss the dialog and start the next screen. If the
        /// call fails, navigation is skipped and control reaches the catches, which dismiss the
        /// dialog and show an alert. Selection branches call returnPoliza, which closes this
        /// screen.
        /// </summary>
        private async void accionPoliza(string accion, DormeVel.Modelo.Configuracion.Poliza objPoliza)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            try
            {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                // polizaDetalle is built for every action, but only the "recibos" branch uses it.
                DormeVel.Servicios.Informacion.IPolizaDetalle polizaDetalle = new DormeVel.Servicios.Informacion.PolizaDetalle(path);

                if (accion == "editar")
                {
                    intent = new Intent(ApplicationContext, typeof(ConfiguracionPolizaEditar));
                    intent.PutExtra("object", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "eliminar")
                {
                    // A stored language of 0 means no explicit choice, so the language part of the
                    // device locale is mapped instead. For example, "ko_KR" splits to "ko", which
                    // maps to 4.
                    int idioma = pref.getIdioma();
                    if (idioma == 0)
                    {
                        string[] result = Resources.Configuration.Locale.ToString().Split('_');
                        idioma = this.cod_idioma(result[0]);
                    }
                    string message = "";

                    // Language 4 gets a fixed Korean-language sentence built around the alias.
                    // Every other language uses the resource text followed by ": alias?".
                    if (idioma == 4)
                    {
                        message = "당신이 " + objPoliza.Alias + " 별명 정책을 삭제 하시겠습니까?";
                    }
                    else
                    {
                        message = DormeVel.ResX.RecursosApp.MensajeConfirmarEliminarPoliza + ": " + objPoliza.Alias + "?";
                    }

                    var dlg = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    dlg.SetTitle(DormeVel.ResX.RecursosApp.Informacion);
                    dlg.SetMessage(message);

                    // Cancel does nothing and leaves the list as it is.
                    dlg.SetNegativeButton(DormeVel.ResX.RecursosApp.Cancelar, (sender, e) =>
                    {

                    });

                    // The policy is deleted only on accept. accionEliminarPoliza is not awaited
                    // here and handles its own errors.
                    dlg.SetPositiveButton(DormeVel.ResX.RecursosApp.Aceptar, (sender, e) =>
                    {
                        accionEliminarPoliza(objPoliza);
                    });
                    // The loading dialog is not dismissed on the return branches, which close
                    // this screen.
                    await progress.Dismiss();
                    dlg.Show();
                }
                else if (accion == "detalle")
                {
                    // The stored "pusk_token" preference, or an empty string when it is absent, is
                    // sent to renovarPoliza along with the device Android id.
                    string token_firebase = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).GetString("pusk_token", "");
                    var id_device = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    
                    // The renewal result is split into its detail part and its policy part, and
                    // each is serialized as a separate extra.
                    var objetoPoliza = await new DormeVel.Servicios.Configuracion.PolizaConf(path).renovarPoliza(objPoliza, DormeVel.Rest.Modelo.TipoDispositivoEnum.Android, id_device, token_firebase);
                    
                    intent = new Intent(this, typeof(InformacionConsultaPolizaDetalles));
                    intent.PutExtra("objectDetalle", JsonConvert.SerializeObject(objetoPoliza.PolizaDetalle));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objetoPoliza.Poliza));
                    
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "deteccion")
                {
                    List<Geolocalizacion> objGeo = await new DormeVel.Servicios.Telvanex(path).consultaMovimientos(objPoliza.Numero, objPoliza.Inciso);

                    // This local intent hides the field within the branch. The movement list and
                    // the policy travel as two JSON extras.
                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(EnckontrackDeteccionDetalles));
                    intent.PutExtra("enckontrackGeo", JsonConvert.SerializeObject(objGeo));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "geo")
                {
                    // A single geolocation object is fetched for the policy number and inciso,
                    // then passed on serialized.
                    DormeVel.Rest.Modelo.Telvanex.Geolocalizacion objGeo = await new DormeVel.Servicios.Telvanex(path).consultaGeolocalizacion(objPoliza.Numero, objPoliza.Inciso);

                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(EnckontrackGeoLocalizacionDetalle));
                    intent.PutExtra("objectEnckontrack", JsonConvert.SerializeObject(objGeo));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "alarma")
                {
                    // Speed-alarm records are fetched as a list and sent whole in one extra.
                    List<Velocidad> objGeo = await new DormeVel.Servicios.Telvanex(path).consultaAlarmaVelocidad(objPoliza.Numero, objPoliza.Inciso);

                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(EnckontrackAlarmaLista));
                    intent.PutExtra("objectEnckontrack", JsonConvert.SerializeObject(objGeo));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "asistenciaVial")
                {
                    // Selection actions make no service call and close at once through
                    // returnPoliza.
                    returnPoliza(objPoliza);
                }
                else if (accion == "asistenciaGrua")
                {
                    returnPoliza(objPoliza);
                }
                else if (accion == "asistenciaCerrajero")
                {
                    returnPoliza(objPoliza);
                }
                else if (accion == "emergencia")
                {
                    returnPoliza(objPoliza);
                }
                else if (accion == "robo")
                {
                    returnPoliza(objPoliza);
                }
                else if(accion == "seleccionarAjustador")
                {
                    // The dialog is dismissed first because evaluarAjustadior shows its own
                    // loading dialog. That call is not awaited, so this method returns while the
                    // check is still running.
                    await progress.Dismiss();
                    evaluarAjustadior(objPoliza);
                }
                else if (accion == "colision")
                {
                    returnPoliza(objPoliza);
                }
                else if (accion == "pagoPoliza")
                {
                    // The payment lookup result and the policy go to the payment screen as two
                    // JSON extras.
                    DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago objPagoPoliza = await new DormeVel.Servicios.PolizaPago(path).consultaPago(objPoliza.Numero, objPoliza.Inciso);

                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(PagosPolizasDatosPoliza));
                    intent.PutExtra("object", JsonConvert.SerializeObject(objPagoPoliza));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "pagoDeducible")
                {
                    // The deductible list is fetched by number and inciso and passed whole in the
                    // "object" extra.
                    List<DormeVel.Rest.Modelo.PagoDeducible.DeducibleSiniestro> objPagoDeducible = await new DormeVel.Servicios.PolizaPago(path).ListaDeducible(objPoliza.Numero, objPoliza.Inciso);

                    Android.Content.Intent intent = new Android.Content.Intent(this, typeof(PagosDeducibleSiniestrosLista));
                    intent.PutExtra("object", JsonConvert.SerializeObject(objPagoDeducible));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                else if (accion == "recibos")
                {
                    string token_firebase = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).GetString("pusk_token", "");
                    var id_device = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                    // The renewal is awaited but its result is discarded. The receipts are then
                    // read synchronously from polizaDetalle.
                    await new DormeVel.Servicios.Configuracion.PolizaConf(path).renovarPoliza(objPoliza, DormeVel.Rest.Modelo.TipoDispositivoEnum.Android, id_device, token_firebase);

                    List<Recibos> recibos = polizaDetalle.obtenerRecibos(objPoliza.Numero, objPoliza.Inciso);


                    intent = new Intent(this, typeof(InformacionConsultaPolizaRecibos));
                    intent.PutExtra("objectRecibos", JsonConvert.SerializeObject(recibos));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(objPoliza));

                    await progress.Dismiss();
                    StartActivity(intent);
                }

            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajeNoPoliza), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps a two-letter language code to the numbers the delete prompt compares against: es to
        /// 1, en to 2, ja to 3 and ko to 4. Any other code, such as "fr", returns 0.
        /// </summary>
        private int cod_idioma(String idioma)
        {
            int cod_idioma = 0;

            switch (idioma)
            {
                //Español
                case "es":
                    cod_idioma = 1;
                    break;
                //Ingles
                case "en":
                    cod_idioma = 2;
                    break;
                //Japon
                case "ja":
                    cod_idioma = 3;
                    break;
                //Coreano
                case "ko":
                    cod_idioma = 4;
                    break;
            }

            return cod_idioma;
        }

        /// <summary>
        /// When the user comes back to this screen, it restarts itself with its original intent and
        /// no animation. The list is reloaded from storage, for example after returning from the
        /// edit screen, and accion stays the same.
        /// </summary>
        protected override async void OnRestart()
        {
            base.OnRestart();
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            var intent = this.Intent;
            intent.AddFlags(ActivityFlags.NoAnimation);
            Finish();
            StartActivity(intent);

            await progress.Dismiss();
        }

        /// <summary>
        /// Every key press, not only Back, goes to the base handler and then closes the screen
        /// through cerrar. Returning true marks the key as handled.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);

            cerrar();

            return true;
        }

        /// <summary>
        /// Puts the serialized policy under the extra key that matches the current accion and
        /// returns it with Result.Ok. When accion matches no key, the screen still finishes with
        /// Result.Ok and an intent with no extras.
        /// </summary>
        private void returnPoliza(DormeVel.Modelo.Configuracion.Poliza poliza) 
        {
            intent = new Intent();
            if (accion == "asistenciaVial")
            {
                intent.PutExtra("polizaAsistenciaVial", JsonConvert.SerializeObject(poliza));
            }
            else if (accion == "asistenciaGrua")
            {
                intent.PutExtra("polizaAsistenciaGrua", JsonConvert.SerializeObject(poliza));
            }
            else if (accion == "asistenciaCerrajero")
            {
                intent.PutExtra("polizaAsistenciaCerrajero", JsonConvert.SerializeObject(poliza));
            }
            else if (accion == "emergencia")
            {
                intent.PutExtra("polizaEmergencia", JsonConvert.SerializeObject(poliza));
            }
            else if (accion == "robo")
            {
                intent.PutExtra("enckontrackRobo", JsonConvert.SerializeObject(poliza));
            }
            else if(accion == "seleccionarAjustador")
            {
                intent.PutExtra("polizaAjustador", JsonConvert.SerializeObject(poliza));
            }
            else if (accion == "colision")
            {
                intent.PutExtra("polizaColision", JsonConvert.SerializeObject(poliza));
            }

            
            SetResult(Android.App.Result.Ok, intent);
            this.Finish();
        }

        /// <summary>
        /// Deletes the policy by its number and inciso, together with the device Android id. On
        /// success it shows a confirmation. Every kind of failure is caught here and shown as an
        /// alert.
        /// </summary>
        private async void accionEliminarPoliza(DormeVel.Modelo.Configuracion.Poliza plz)
        {
            try
            {
                DormeVel.Servicios.Configuracion.IPolizaConf polizaConf = new DormeVel.Servicios.Configuracion.PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));

                string use_id = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                await polizaConf.eliminarPoliza(plz.Numero, plz.Inciso, use_id);

                new Alert().Informacion(DormeVel.ResX.RecursosApp.MensajePolizaEliminada, this).Show();
            }
            catch (DormeVel.Exceptions.ServiceException ex)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajePolizaNoActualizada), this).Show();
                System.Console.WriteLine("Error Service: " + ex.Message);
            }
            catch (DormeVel.Exceptions.DatabaseException ex)
            {
                // One DatabaseException message is matched by its exact text and shown itself. Any
                // other text gets the generic not-updated message and is logged.
                if (ex.Message == "La póliza ya existe, favor de validar sus datos.")
                {
                    new Alert().Aviso(ConfApp.MSJ_GENERICO(ex.Message), this).Show();
                    return;
                }

                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajePolizaNoActualizada), this).Show();
                System.Console.WriteLine("Error Database: " + ex.Message);
            }
            catch (DormeVel.Exceptions.RestException ex)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajePolizaNoActualizada), this).Show();
                System.Console.WriteLine("Error REST: " + ex.Message);
            }
            catch (Exception ex)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(DormeVel.ResX.RecursosApp.MensajePolizaNoActualizada), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }

        /// <summary>
        /// For most selection actions, returns Result.Ok with an empty string under the key that
        /// returnPoliza would use, so the caller can tell no choice apart from a chosen policy.
        /// Other values, including "colision", just finish without setting a result.
        /// </summary>
        private void cerrar()
        {
            if (accion == "asistenciaVial")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaVial", "");

                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else if (accion == "asistenciaGrua")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaGrua", "");
                
                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else if (accion == "asistenciaCerrajero")
            {
                intent = new Intent();
                intent.PutExtra("polizaAsistenciaCerrajero", "");
                
                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else if (accion == "emergencia")
            {
                intent = new Intent();
                intent.PutExtra("polizaEmergencia", "");
                
                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else if (accion == "robo")
            {
                intent = new Intent();
                intent.PutExtra("enckontrackRobo", "");

                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else if(accion == "seleccionarAjustador")
            {
                intent = new Intent();
                intent.PutExtra("polizaAjustador", "");

                SetResult(Android.App.Result.Ok, intent);
                this.Finish();
            }
            else
            {
                this.Finish();
            }
        }

        /// <summary>
        /// The toolbar up arrow takes the same cerrar path as a hardware key.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                cerrar();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
