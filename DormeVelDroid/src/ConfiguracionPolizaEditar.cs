/*
 * Displays a Poliza received as JSON in the launching Intent, lets the user change its alias and
 * three name fields, and offers deletion from the options menu. OnCreate deserializes the policy
 * into the poliza field, binds the views and wires the update button to editarpoliza, which
 * validates the fields and saves them through PolizaConf, keyed by the policy's Numero and Inciso.
 * The delete menu item runs eliminarPoliza, which builds a confirmation message from the chosen or
 * device language and, on acceptance, calls accionEliminarPoliza to remove the policy
 * asynchronously along with the device's Android ID. Both save paths report service, database,
 * REST and other errors through Alert dialogs and the console.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Java.Util;
using Newtonsoft.Json;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;
using System;

namespace DormeVel.Droid
{
    /// <summary>
    /// The empty Label leaves the screen title to be set from RecursosApp in OnCreate.
    /// </summary>
    [Activity(Label = "")]
    public class ConfiguracionPolizaEditar : AppCompatActivity
    {
        /// <summary>
        /// The four EditText fields are bound in OnCreate and read again in editarpoliza, so their
        /// current text, not the loaded Poliza, is what gets saved.
        /// </summary>
        private EditText polizaEditarAlias;
        private EditText polizaEditarTextNombre;
        private EditText polizaEditarTextAPaterno;
        private EditText polizaEditarTextAMaterno;
        private ScrollView scrollView;
        /// <summary>
        /// Holds the deserialized policy; its Numero and Inciso are the key used by both the update
        /// and the delete paths.
        /// </summary>
        private Poliza poliza;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.EditarPoliza;
            base.OnCreate(savedInstanceState);
            // The launching Intent must carry the policy serialized as JSON under the "object"
            // key; it is deserialized once the layout and toolbar are in place.
            string polizaJson = Intent.GetStringExtra("object");
            SetContentView(Resource.Layout.configuracionPolizaEditar);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            // SupportActionBar is only available after SetSupportActionBar, so the Up arrow is
            // enabled afterwards; pressing it reaches OnOptionsItemSelected as
            // Android.Resource.Id.Home.
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            poliza = JsonConvert.DeserializeObject<Poliza>(polizaJson);
            TextView panelPoliza = FindViewById<TextView>(Resource.Id.panelPoliza);
            TextView panelInciso = FindViewById<TextView>(Resource.Id.panelInciso);
            scrollView = FindViewById<ScrollView>(Resource.Id.ScrollView02);
            polizaEditarAlias = FindViewById<EditText>(Resource.Id.polizaEditarAlias);
            polizaEditarTextNombre = FindViewById<EditText>(Resource.Id.polizaEditarTextNombre);
            polizaEditarTextAPaterno = FindViewById<EditText>(Resource.Id.polizaEditarTextAPaterno);
            polizaEditarTextAMaterno = FindViewById<EditText>(Resource.Id.polizaEditarTextAMaterno);
            // Numero and Inciso go into plain TextViews because they are passed unchanged as the
            // key; only the four EditTexts feed the update.
            panelPoliza.Text = poliza.Numero;
            panelInciso.Text = poliza.Inciso;
            polizaEditarAlias.Text = poliza.Alias;
            polizaEditarTextNombre.Text = poliza.Nombre;
            polizaEditarTextAPaterno.Text = poliza.APaterno;
            polizaEditarTextAMaterno.Text = poliza.AMaterno;
            polizaEditarAlias.Hint = RecursosApp.AliasAgregarPlz;
            polizaEditarTextNombre.Hint = RecursosApp.PolizaNombre;
            polizaEditarTextAPaterno.Hint = RecursosApp.PolizaApellidoP;
            polizaEditarTextAMaterno.Hint = RecursosApp.PolizaApellidoM;
            polizaEditarAlias.Hint = RecursosApp.Alias;
            TextView txtViewPoliza = FindViewById<TextView>(Resource.Id.DormeVelTextView25);
            TextView txtViewInciso = FindViewById<TextView>(Resource.Id.DormeVelTextView26);
            txtViewPoliza.Text = RecursosApp.Poliza;
            txtViewInciso.Text = RecursosApp.Inciso;
            panelPoliza.Text = poliza.Numero;
            panelInciso.Text = poliza.Inciso;
            Button boton = FindViewById<Button>(Resource.Id.DormeVelButton8);
            boton.Text = RecursosApp.Actualizar;
            // The lambda captures the poliza field, so every click passes the policy loaded here.
            boton.Click += (form, e) => { editarpoliza(poliza); };
        }

        /// <summary>
        /// Checks run in order and the first empty field shows its warning and stops: with alias
        /// "Auto" and an empty name, the PolizaNombre message appears and nothing is saved. Both
        /// surnames are required, so a single empty one triggers PolizaValApellidos. Only
        /// plz.Numero and plz.Inciso are taken from the argument.
        /// </summary>
        private void editarpoliza(Poliza plz)
        {
            if (String.IsNullOrEmpty(polizaEditarAlias.Text))
            {
                new Alert().Aviso(RecursosApp.MensajeNuevoAlias, this).Show();
                return;
            }

            if (String.IsNullOrEmpty(polizaEditarTextNombre.Text))
            {
                new Alert().Aviso(RecursosApp.PolizaNombre, this).Show();
                return;
            }

            if (String.IsNullOrEmpty(polizaEditarTextAPaterno.Text) || String.IsNullOrEmpty(polizaEditarTextAMaterno.Text))
            {
                new Alert().Aviso(RecursosApp.PolizaValApellidos, this).Show();
                return;
            }

            try
            {
                // A PolizaConf is built on the app's personal folder for each save; the in-memory
                // poliza is not updated with the new values.
                PolizaConf polizaConf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                polizaConf.editarPoliza(plz.Numero, plz.Inciso,
                    polizaEditarAlias.Text,
                    polizaEditarTextNombre.Text,
                    polizaEditarTextAPaterno.Text,
                    polizaEditarTextAMaterno.Text);
                // Success joins two resource strings with a space into one information dialog.
                new Alert().Informacion((RecursosApp.MensajePolizaActualizada1 + " " + RecursosApp.MensajePolizaActualizada2), this).Show();
            }
            catch (ServiceException serviceException)
            {
                // Specific exception types are caught before the general Exception, which must
                // come last; each shows its own Message to the user and logs it with a type
                // prefix.
                new Alert().Aviso(serviceException.Message, this).Show();
                System.Console.WriteLine("Error Service: " + serviceException.Message);
            }
            catch (DatabaseException databaseException)
            {
                new Alert().Aviso(databaseException.Message, this).Show();
                System.Console.WriteLine("Error Database: " + databaseException.Message);
            }
            catch (RestException restException)
            {
                new Alert().Aviso(restException.Message, this).Show();
                System.Console.WriteLine("Error REST: " + restException.Message);
            }
            catch (Exception e)
            {
                // Unexpected errors show a fixed not-updated message wrapped by
                // ConfApp.MSJ_GENERICO, and the raw message only goes to the console.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajePolizaNoActualizada), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        /// <summary>
        /// Regresa el codigo del idioma 1:ESPAÑOL 2:INGLES
        /// </summary>
        private int cod_idioma(string idioma)
        {
            // Starts at 0 so any code not listed, including null, returns 0: "fr" gives 0, "ja"
            // gives 3 and "ko" gives 4.
            int codigo = 0;

            switch (idioma)
            {
                case "es":
                    codigo = 1;
                    break;
                case "en":
                    codigo = 2;
                    break;
                case "ja":
                    codigo = 3;
                    break;
                case "ko":
                    codigo = 4;
                    break;
            }

            return codigo;
        }

        private void eliminarPoliza()
        {
            PrefManager pf = new PrefManager(this);
            int i = pf.getIdioma();
            // A stored language of 0 means none was chosen, so the device locale is used instead:
            // "es_MX" splits on '_' into "es", which gives 1.
            if (i == 0)
            {
                string idioma = Resources.Configuration.Locale.ToString();
                string[] lc = idioma.Split('_');
                i = cod_idioma(lc[0]);
            }
            string msj = "";
            // Only code 4 gets the hard-coded message around the alias; every other value,
            // including 0 for an unlisted locale, uses the resource message followed by ": ", the
            // alias and "?".
            switch (i)
            {
                case 4:
                    msj = "당신이 " + poliza.Alias + " 별명 정책을 삭제 하시겠습니까?";
                    break;
                default:
                    msj = RecursosApp.MensajeConfirmarEliminarPoliza + ": " + poliza.Alias + "?";
                    break;

            }
            AndroidX.AppCompat.App.AlertDialog.Builder a = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            a.SetTitle(RecursosApp.Informacion);
            a.SetMessage(msj);
            // Cancel does nothing beyond the dialog's own dismissal, leaving the policy untouched.
            a.SetNegativeButton(RecursosApp.Cancelar, delegate
            {
                return;
            });
            // The dialog does not wait for accionEliminarPoliza, since that method is async void.
            a.SetPositiveButton(RecursosApp.Aceptar, delegate
            {
                accionEliminarPoliza();
            });
            a.Show();
        }

        /// <summary>
        /// Because this is async void, failures of the awaited deletion are handled only by the
        /// catch blocks below and no caller can observe completion.
        /// </summary>
        private async void accionEliminarPoliza() {
            try
            {
                PolizaConf polizaConf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                // The device's Android ID is sent with Numero and Inciso to identify the deletion
                // request.
                string android_id = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                await polizaConf.eliminarPoliza(poliza.Numero,poliza.Inciso, android_id);
                // After a successful deletion the activity stays open and only an information
                // dialog is shown.
                new Alert().Informacion(RecursosApp.MensajePolizaEliminada, this).Show();
            }
            catch (ServiceException serviceException)
            {
                new Alert().Aviso(serviceException.Message, this).Show();
                System.Console.WriteLine("Error Service: " + serviceException.Message);
            }
            catch (DatabaseException databaseException)
            {
                new Alert().Aviso(databaseException.Message, this).Show();
                System.Console.WriteLine("Error Database: " + databaseException.Message);
            }
            catch (RestException restException)
            {
                new Alert().Aviso(restException.Message, this).Show();
                System.Console.WriteLine("Error REST: " + restException.Message);
            }
            catch (Exception e)
            {
                // Unexpected errors show the not-deleted message wrapped by ConfApp.MSJ_GENERICO;
                // the raw text goes only to the console.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajePolizaNoEliminada), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // The menu is inflated first so the delete item can be looked up and made visible.
            MenuInflater.Inflate(Resource.Menu.ConfiguracionPolizaEditarOpciones, menu);
            if (menu != null)
            {
                Android.Views.IMenuItem opciones = menu.FindItem(Resource.Id.opcionEliminar);
                opciones.SetVisible(true);
            }

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Up closes the screen without saving; edits not sent through the update button
                // are lost.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                case Resource.Id.opcionEliminar:
                    // Deletion starts with the confirmation dialog rather than deleting directly.
                    eliminarPoliza();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
