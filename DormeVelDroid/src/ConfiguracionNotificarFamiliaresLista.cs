/*
 * Shows the family phone numbers passed in as a JSON list in the "object" extra. Depending on
 * "accion", tapping a row either opens the add/edit form for that number or asks to confirm
 * deleting it. The adapter and the click handler share the same deserialized list, so a row
 * position maps straight to its TelefonoFamiliar. A deletion sends the entry's id, its number and
 * the Android ID to TelefonoFamiliarConf. When the activity is restarted after being stopped, for
 * example on returning from the form, OnRestart rebuilds it from the stored list.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Servicios.Configuracion;
using DormeVel.ResX;

using Newtonsoft.Json;
using AlertDialog = Android.App.AlertDialog;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionNotificarFamiliaresLista : AndroidX.AppCompat.App.AppCompatActivity
    {
        LinearLayout mainP;
        /// <summary>
        /// Read in elminarTelFamiliar for the stored language code that shapes the confirmation
        /// text.
        /// </summary>
        PrefManager pref;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.Telefonos;
            pref = new PrefManager(this);
            base.OnCreate(savedInstanceState);
            String titulo = this.Intent.GetStringExtra("titulo");
            // Decides both the adapter mode and what a tap does; the same value carries over when
            // OnRestart relaunches the activity with this Intent.
            String accion = this.Intent.GetStringExtra("accion");


            SetContentView(Resource.Layout.style_activity_conftelfamiliar_lista);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;
            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfTelefonosFamiliares);
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);            

            mToolBar.Title = titulo;
            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            String strTelObjectPost = this.Intent.GetStringExtra("object");
            // This single list instance backs both the adapter and the click handler below, which
            // keeps row positions and items aligned.
            List<TelefonoFamiliar> telefonosFamiliar = JsonConvert.DeserializeObject<List<TelefonoFamiliar>>(strTelObjectPost);

            ListView lvConfTelFamiliar = FindViewById<ListView>(Resource.Id.lvConfTelefonosFamiliaresLista);
            lvConfTelFamiliar.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                // e.Position indexes the captured list; the tapped row's item is looked up, not
                // rebuilt.
                TelefonoFamiliar objTelefono = telefonosFamiliar[e.Position];

                if (accion == "editar")
                {
                    editarTelFamiliar("editar", RecursosApp.EditarTelefono, objTelefono);
                }
                else if (accion == "eliminar")
                {
                    elminarTelFamiliar(objTelefono);
                }
            };

            // The adapter gets the same mode string as the click handler. Any other "accion" sets
            // no adapter, so the list shows nothing.
            if (accion == "editar")
            {

                TelefonosFamiliares _numeroAdapter = new TelefonosFamiliares(this, telefonosFamiliar, "editar");
                lvConfTelFamiliar.Adapter = _numeroAdapter;
            }
            else if (accion == "eliminar")
            {

                TelefonosFamiliares _numeroAdapter = new TelefonosFamiliares(this, telefonosFamiliar, "eliminar");
                lvConfTelFamiliar.Adapter = _numeroAdapter;
            }
            
        }

        /// <summary>
        /// Sends "accion", "titulo" and the entry as JSON under "object", which are the extras
        /// ConfiguracionNotificarFamiliaresAgregarEditar reads to pre-fill and update the entry.
        /// </summary>
        private void editarTelFamiliar(String accion, String titulo, TelefonoFamiliar objTelefono) {
            
            Intent intent = new Intent(this.ApplicationContext, typeof(ConfiguracionNotificarFamiliaresAgregarEditar));
            intent.PutExtra("accion", accion);
            intent.PutExtra("titulo", titulo);            
            string jsonTelefono = JsonConvert.SerializeObject(objTelefono);

            //pasando el objeto
            intent.PutExtra("object", jsonTelefono);
            // This activity stays on the back stack, so coming back from the form goes through
            // OnRestart.
            StartActivity(intent);
        }

        private void elminarTelFamiliar(TelefonoFamiliar objTelefono)
        {
            // A stored code of 0 means no language preference, so the device locale decides. For
            // example, "ko_KR" splits to "ko", which maps to 4.
            var idioma =pref.getIdioma() ;
            if (idioma == 0)
            {
                // Locale.ToString gives text such as "en_US"; element 0 is the part before the
                // underscore.
                string[] idiomas = Resources.Configuration.Locale.ToString().Split(new Char[] { '_' });
                idioma = cod_idioma(idiomas[0]); 
            }
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            builder.SetTitle(RecursosApp.Informacion);
            // Code 4 wraps the number between two resource strings. Other codes append a space,
            // the number and "?", so number 123456789 gives "...123456789?".
            if (idioma == 4)
            {
                 builder.SetMessage(RecursosApp.MensajeConfirmarEliminarTelefono + objTelefono.NoTelefono + RecursosApp.MensajeConfirmarEliminarTelefono2);
            }
            else
            {
                 builder.SetMessage(RecursosApp.MensajeConfirmarEliminarTelefono + " " + objTelefono.NoTelefono + "?");
            }
          
            // The empty handler lets Cancel just close the dialog with no request made.
            builder.SetNegativeButton(RecursosApp.Cancelar.ToUpper(), (c, ev) =>
            {
            });
            // Only the positive button reaches the delete request.
            builder.SetPositiveButton(RecursosApp.Aceptar, (c, ev) =>
            {
                accionEliminarTelefono(objTelefono);
            });

            builder.Show();
        }

        /// <summary>
        /// Maps a locale prefix to the numeric codes compared in elminarTelFamiliar: "es" 1, "en"
        /// 2, "ja" 3, "ko" 4, and anything else 0.
        /// </summary>
        private int cod_idioma(string idioma)
        {
            int codidioma = 0;
            switch (idioma)
            {
                case "es":
                    codidioma = 1;
                    break;
                case "en":
                    codidioma = 2;
                    break;
                case "ja":
                    codidioma = 3;
                    break;
                case "ko":
                    codidioma = 4;
                    break;

            }
            return codidioma;
        }

        //accion eliminar el telefono
        private async void accionEliminarTelefono(TelefonoFamiliar objTelefono) {
            
            // Runs only after confirmation; the loading dialog covers the whole call, including
            // the device id lookup.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                String deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
 

                ITelefonoFamiliarConf objTelefonoFamiliarConf = new TelefonoFamiliarConf(path);

                // The service receives the id, the number and the device's Android ID. The list on
                // screen is not changed here.
                await objTelefonoFamiliarConf.eliminarTelefonoFamiliar(objTelefono.id,objTelefono.NoTelefono,deviceId);
                // Dismiss returns an awaitable, and every path awaits it before showing its alert.
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Informacion(RecursosApp.MensajeTelefonoEliminado, this).Show();



            }
            catch (ServiceException servce)
            {
                // The service's message is shown as is; other exceptions get the generic
                // not-deleted text.
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoEliminado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        /// <summary>
        /// Coming back to this screen restarts it with the same Intent, its "object" JSON read again
        /// from storage, so the list shows later edits and deletions.
        /// </summary>
        protected async override void OnRestart()
        {
            base.OnRestart();
            // The loading dialog covers reading the stored list and relaunching.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            var intent = this.Intent;
            // Suppresses the transition animation, so swapping this instance for a new one is not
            // visible as a screen change.
            intent.AddFlags(ActivityFlags.NoAnimation);
            // Replaces the "object" extra with JSON of the current stored list. "accion" and
            // "titulo" stay in the Intent, so the new instance keeps the same mode and title.
            intent.PutExtra("object", JsonConvert.SerializeObject(new TelefonoFamiliarConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)).obtener_telefonos_familiares()));
            // Finishing and then starting the same Intent makes a new instance whose OnCreate
            // reads the fresh list.
            Finish();
            StartActivity(intent);
            await progress.Dismiss();
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Up arrow finishes the list; other items go to the base class.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
