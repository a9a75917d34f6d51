/*
 * Lets the user set up a four-digit NIP with a secret question and answer. OnCreate wires the
 * toolbar and inputs, then builds the question list: a prompt entry at index 0, followed by each
 * question that NIPConf returns, all held in the list field. AgregarNIP later reads the spinner
 * position and indexes that same list, so the list and the spinner adapter must stay in the same
 * order. Validation failures and service errors appear as alert dialogs, and the screen stays open
 * after a save.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Renderscripts;
using DormeVel.DB.Entities;
using System.Collections.Generic;
using DormeVel.Servicios.Configuracion;
using DormeVel.Exceptions;
using DormeVel.ResX;
using System;
using Android.Util;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ConfiguracionNipAgregar : AppCompatActivity
    {
        /// <summary>
        /// Documents folder passed to NIPConf as its location, both when loading questions and when
        /// saving.
        /// </summary>
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        /// <summary>
        /// Spinner source: index 0 holds the prompt text, and real questions start at index 1.
        /// </summary>
        List<string> list = new List<string>();
        EditText NipTextNIP, VerificarNipTextNIP, RespuestaSecretaNIP;
        Spinner PreguntaSecretaNIP;
        private DormeVel.Servicios.Configuracion.INIPConf nipConf;
        private LinearLayout mainP;

        /// <summary>
        /// Drops the layout reference and requests a garbage collection after the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = DormeVel.ResX.RecursosApp.AgregarNip;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ConfiguracionNipAgregarActividad);

            this.mainP = base.FindViewById<LinearLayout>(Resource.Id.MainP);
            this.mainP.Visibility = ViewStates.Visible;

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            NipTextNIP = FindViewById<EditText>(Resource.Id.NipTextNIP);
            VerificarNipTextNIP = FindViewById<EditText>(Resource.Id.VerificarNipTextNIP);
            RespuestaSecretaNIP = FindViewById<EditText>(Resource.Id.RespuestaSecretaNIP);

            this.NipTextNIP.Hint = RecursosApp.NIP;
            this.VerificarNipTextNIP.Hint = RecursosApp.ConfirmarNip;
            this.RespuestaSecretaNIP.Hint = RecursosApp.RespuestaSecreta;

            var AgregarNIP = FindViewById<Button>(Resource.Id.AgregarNIP);
            AgregarNIP.Text = RecursosApp.Agregar;

            AgregarNIP.Click += delegate {
                this.AgregarNIP();
            };
                        
            // Questions are loaded once per creation. If obtenerPreguntas returns nothing, the
            // spinner holds only the prompt, so every attempt that passes the NIP checks stops at
            // the question check.
            this.nipConf = new DormeVel.Servicios.Configuracion.NIPConf(path);
            IEnumerable<Preguntas> preguntas = this.nipConf.obtenerPreguntas();

            // The prompt sits at position 0 so that an untouched spinner reports 0, which
            // AgregarNIP rejects.
            list.Add(RecursosApp.SeleccionaPregunta);

            foreach (Preguntas p in preguntas) { list.Add(p.Pregunta); }

            string[] strArray = list.ToArray();

            PreguntaSecretaNIP = (Spinner)FindViewById(Resource.Id.PreguntaNIP);
            // Each spinner item is drawn with the LayoutSpinnerCapturaAjustador layout, over an
            // array copied from list.
            var adapter = new ArrayAdapter<string>(this, Resource.Layout.LayoutSpinnerCapturaAjustador, strArray);
            PreguntaSecretaNIP.Adapter = adapter;
        }
        
        /// <summary>
        /// Checks run in a fixed order: both entries match, then the length, then a question is
        /// chosen. Only the first failing message is shown. For example, "123" typed twice passes
        /// the match check and fails the length check, because 3 is not 4. Any four characters pass
        /// the length check, and the answer field is not checked here.
        /// </summary>
        private void AgregarNIP() 
        {
            string nip       = NipTextNIP.Text;
            string nipVerify = VerificarNipTextNIP.Text;
            string respuesta = RespuestaSecretaNIP.Text;
            int indexSpineer = PreguntaSecretaNIP.SelectedItemPosition;

            if (nip != nipVerify)
            {
                new Alert().Aviso(RecursosApp.MensajeRevisarNip, this).Show();
                return;
            }
            else if (nip.Length != 4) 
            {
                new Alert().Aviso(RecursosApp.MensajeLongitudNip, this).Show();
                return;
            }
            else if(indexSpineer == 0){
                new Alert().Aviso(RecursosApp.MensajeSeleccionarPregunta, this).Show();
                return;
            }

            try 
            {

                // Each save builds a fresh NIPConf, replacing the instance made in OnCreate.
                this.nipConf = new DormeVel.Servicios.Configuracion.NIPConf(path);
                // The question is saved as its text, taken from list at the spinner position, not
                // as the index.
                this.nipConf.agregarNIP(nip, list[indexSpineer], respuesta);
                new Alert().Informacion(RecursosApp.MensajeExitoGuardarNip, this).Show();
            }
            catch (ServiceException ex)
            {
                // Both catch blocks show the same generic save-failed message. Only the console
                // log prefix tells a service error apart from any other failure.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeGuardarNip), this).Show();
                System.Console.WriteLine("Error Servicio: " + ex.Message);
            }
            catch (Exception ex)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeGuardarNip), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }        
        }

        /// <summary>
        /// The toolbar up arrow closes the screen without saving anything.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
