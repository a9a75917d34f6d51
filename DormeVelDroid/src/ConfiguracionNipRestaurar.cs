/*
 * Restores a NIP through a secret question. OnCreate fills a spinner with the questions that
 * NIPConf has stored, placing a prompt entry in front of them. The restore button then passes the
 * chosen question's text and the typed answer to NIPConf.restaurarNIP. listPreguntas and the
 * spinner adapter hold the same items in the same order, so a spinner position can index
 * listPreguntas directly. On success the activity finishes and opens ConfiguracionNipAgregar. A
 * false result, a ServiceException or any other exception each show an alert and leave the screen
 * open for another try.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DormeVel.Exceptions;
using DormeVel.DB.Entities;
using DormeVel.Servicios.Configuracion;
using DormeVel.ResX;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;
using Android.Runtime;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionNipRestaurar : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Spinner entries in display order. Index 0 is the prompt text, so spinner position i is
        /// listPreguntas[i].
        /// </summary>
        List<String> listPreguntas = new List<String>();
        EditText RespuestaSecretaTextNIP;
        Spinner SeleccionarPreguntaNIP;
        /// <summary>
        /// Personal folder path, passed to every NIPConf built in this activity.
        /// </summary>
        private string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        INIPConf nipConf;
        LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            // Runs after base teardown and after the layout reference has been dropped.
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.RestaurarNip;
            base.OnCreate(savedInstanceState);
            
            SetContentView(Resource.Layout.AltaapkConfNipRestaurar);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;
            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfNipRestaurar);
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);

            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            RespuestaSecretaTextNIP = FindViewById<EditText>(Resource.Id.TxtdatosPreRespNIP);
            RespuestaSecretaTextNIP.Hint = RecursosApp.RespuestaSecreta;

            Button btn = FindViewById<Button>(Resource.Id.btnEnviarPreguntaNIP);
            btn.Text = RecursosApp.Restaurar;
            // The handler only forwards to RestaurarNIP, which reads the current field and spinner
            // values at click time.
            btn.Click += delegate
            {
                RestaurarNIP();
            };
            TextView valMsj = FindViewById<TextView>(Resource.Id.txtViewTipoNip);
            valMsj.Text = RecursosApp.InfoNip;

            nipConf = new NIPConf(path);
            IEnumerable<Preguntas> preguntas = nipConf.obtenerPreguntas();
            // The prompt goes in first so that position 0 means no question chosen, which
            // RestaurarNIP rejects.
            listPreguntas.Add(RecursosApp.SeleccionaPregunta);
            foreach (Preguntas preg in preguntas) {
                listPreguntas.Add(preg.Pregunta);
            }
            String[] items = listPreguntas.ToArray();
            SeleccionarPreguntaNIP = (Spinner)FindViewById(Resource.Id.SeleccionarPregNIP);
            var adapter = new ArrayAdapter<string>(this, Resource.Layout.style_spinner, items);
            SeleccionarPreguntaNIP.Adapter = adapter;
        }

        //restaurar NIP
        private void RestaurarNIP() {
            // The answer is sent exactly as typed; no trimming or empty check is done here.
            String RespuestaSecreta = RespuestaSecretaTextNIP.Text;
            var posicionSpinner = SeleccionarPreguntaNIP.SelectedItemPosition;
            // With two stored questions the spinner holds three items; position 0 stops here with
            // a warning, and only positions 1 and 2 reach the service.
            if (posicionSpinner == 0) { 
                Alert alerta = new Alert();
                alerta.Aviso(RecursosApp.MensajeSeleccionarPregunta, this).Show();
                return;
            }

            try
            {
                // A new NIPConf is built for each attempt, using the same path as in OnCreate.
                nipConf = new NIPConf(path);
                // The question is identified by its text taken from listPreguntas, not by a
                // position or id.
                Boolean success = nipConf.restaurarNIP(listPreguntas[posicionSpinner], RespuestaSecreta);
                if (success) {
                    // Finishing before starting the next screen removes this one from the back
                    // stack, so Back from ConfiguracionNipAgregar does not return here.
                    this.Finish();
                    Intent activity_ingresarNIP2 = new Intent(this.ApplicationContext, typeof(ConfiguracionNipAgregar));
                    StartActivity(activity_ingresarNIP2);
                }
                else {
                    // A false result keeps the screen open with an information alert, so the user
                    // can pick another question or retype the answer.
                    Alert alerta = new Alert();
                    alerta.Informacion(RecursosApp.ErrorPreguntaRespuesta, this).Show();
                }
            }

            catch (ServiceException servce)
            {
                // The service's own message is shown as is; the catch below shows a generic text
                // built by ConfApp.MSJ_GENERICO instead.
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Servicio: " + servce.Message);
            }
            catch (Exception e)
            {
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeRestaurarNip), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        //atras
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Up arrow enabled in OnCreate arrives as Android.Resource.Id.Home. Finishing
            // returns to the previous screen; other items go to the base class.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
