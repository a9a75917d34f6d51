/*
 * Form for adding or editing a family contact phone number, driven by three Intent extras.
 * "titulo" sets the toolbar title, and "accion" ("agregar" or "editar") picks the button label and
 * which service call runs. "object" is a JSON TelefonoFamiliar that pre-fills the field and
 * supplies the id for an edit; ConfiguracionNotificarFamiliaresLista sends all three when editing.
 * On submit, a nine-character number and the device's Android ID go to TelefonoFamiliarConf behind
 * a loading dialog. Outcomes are reported by alerts, and the screen stays open afterwards.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Servicios.Configuracion;
using DormeVel.ResX;
using AlertDialog = Android.App.AlertDialog;
using Newtonsoft.Json;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionNotificarFamiliaresAgregarEditar : AndroidX.AppCompat.App.AppCompatActivity
    {
        EditText DigitosTextDigitos;
        LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.TelefonosFamiliares;
            // An extra that was not sent comes back null.
            String titulo = this.Intent.GetStringExtra("titulo");
            String accion = this.Intent.GetStringExtra("accion");
            String strTelObjectPost = this.Intent.GetStringExtra("object");
            // Filled only from the "object" extra; it is the record whose id the edit path sends.
            TelefonoFamiliar objTelefono = null;

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.style_activity_conftel_agregar);
            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfTelefonoAgregar);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);
            mToolBar.Title = titulo;
            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            DigitosTextDigitos = FindViewById<EditText>(Resource.Id.TxtDigitos);
            // A null or empty JSON string leaves the field blank, as when adding a new number.
            if (!String.IsNullOrEmpty(strTelObjectPost)) {
                // Deserializes the full TelefonoFamiliar, so both its id and its number are at
                // hand.
                objTelefono = JsonConvert.DeserializeObject<TelefonoFamiliar>(strTelObjectPost);
                DigitosTextDigitos.Text = objTelefono.NoTelefono;
            }
           

            Button btn = FindViewById<Button>(Resource.Id.btnAgregarTelefono);
            // Exact, case-sensitive match; any other value leaves the button with the text from
            // its layout.
            if (accion == "agregar")
            {
                btn.Text = RecursosApp.Registrar;

            }
            else if (accion == "editar")
            {

                btn.Text = RecursosApp.Actualizar;

            }
            // The handler captures accion and objTelefono as they were set in OnCreate.
            btn.Click += delegate
            {
                AgregarTelelefono(accion, objTelefono);
            };

        }

        /// <summary>
        /// async void so it can serve as a click target; exceptions from the awaited calls are
        /// caught inside.
        /// </summary>
        private async void AgregarTelelefono(String accion, TelefonoFamiliar telefono)
        {
            String Telefono = DigitosTextDigitos.Text;
            // The device's Android ID, sent with every add or edit request.
            String deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // A length check only: "12345678" has 8 characters and is rejected before any service
            // call. The characters are not checked for digits here.
            if (Telefono.Length != 9)
            {
                Alert alerta = new Alert();
                alerta.Aviso(RecursosApp.MensajeLongitudTelefono, this).Show();
                return;
            }

            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // The loading dialog appears only after validation, so the early return above never
            // leaves it showing.
            AlertLoading progresst = new AlertLoading(this);
            progresst.loading();
            try
            {
                 ITelefonoFamiliarConf objTelefonoFamiliarConf = new TelefonoFamiliarConf(path);
                if (accion == "agregar")
                {
                   await objTelefonoFamiliarConf.agregarTelefonoFamiliar(Telefono, deviceId);
                    // Dismissed before the alert so the result shows on a clear screen; each catch
                    // does the same.
                    progresst.Dismiss();
                    Alert alerta = new Alert();
                    alerta.Informacion(RecursosApp.MensajeTelefonoAgregado, this).Show();
                }
                else if (accion == "editar") {
                    
                    // The id from the incoming JSON tells the service which stored entry to
                    // replace.
                    var idtelefono = telefono.id;
                    await objTelefonoFamiliarConf.editarTelefonoFamiliar(idtelefono, Telefono, deviceId);
                    progresst.Dismiss();
                    Alert alerta = new Alert();
                    alerta.Informacion(RecursosApp.MensajeTelefonoActualizado, this).Show();

                }
                
            }
            catch (ServiceException servce)
            {
                // The service's message is shown directly; other exceptions get the generic
                // not-added text.
                progresst.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);
            }
            catch (Exception e)
            {
                progresst.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoAgregado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The toolbar's Up arrow closes the form; other items go to the base class.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
