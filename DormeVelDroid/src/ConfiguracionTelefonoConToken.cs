/*
 * Confirms the phone number registered in ConfiguracionTelefonoAgregar by means of a token the
 * user types, and can ask for a new token. OnCreate reads the Android ID once into deviceId and
 * shows the stored number from TelefonoConf.obtener_telefono. It then wires two buttons: one sends
 * the token and the device id to confirmarToken, the other sends the device id to solicitarToken.
 * Each request shows a loading dialog that is dismissed before the result alert, on both success
 * and failure. No success path finishes the activity; only the Up arrow in OnOptionsItemSelected
 * does.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using DormeVel.Servicios.Configuracion;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.ResX;

using AlertDialog = Android.App.AlertDialog;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionTelefonoConToken : AndroidX.AppCompat.App.AppCompatActivity
    {
        TextView ConfTelText;
        EditText ConfTokenTextEditar;
        /// <summary>
        /// Read once in OnCreate and shared by both the confirm and the resend requests.
        /// </summary>
        string deviceId;
        LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.ConfirmarToken;
            
            base.OnCreate(savedInstanceState);


            SetContentView(Resource.Layout.style_activity_conftel_confirmar);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;
            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfTelefonoConfirmar);
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);
            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

            ConfTelText = FindViewById<TextView>(Resource.Id.TxtTelefonoToken);
            // Cleared first, so if numeroTelefono fails the label is left empty instead of keeping
            // its layout text.
            ConfTelText.Text = "";
            // Runs synchronously during OnCreate, before the buttons are wired.
            numeroTelefono();

            ConfTokenTextEditar = FindViewById<EditText>(Resource.Id.TxtEditarToken);
            ConfTokenTextEditar.Hint = RecursosApp.Token;

            Button btnToken = FindViewById<Button>(Resource.Id.btnAceptarToken);
            btnToken.Text = RecursosApp.Confirmar;
            btnToken.Click += delegate
            {
                ConfirmarTelelefono();
            };

            Button btnTokenReenviar = FindViewById<Button>(Resource.Id.btnAceptarTokenLimpiar);
            btnTokenReenviar.Text = RecursosApp.SolicitarNUevamente;
            btnTokenReenviar.Click += delegate
            {
                SolicitarNuevamenteTelelefono();
            };

        }

        /// <summary>
        /// async void so it can serve as a click target; exceptions from the awaited calls are
        /// caught inside.
        /// </summary>
        private async void ConfirmarTelelefono()
        {
            String Token = ConfTokenTextEditar.Text;
            // A null or empty token is rejected before any request; its format is not checked
            // here.
            if (string.IsNullOrEmpty(Token))
            {
                Alert alerta = new Alert();
                alerta.Aviso(RecursosApp.MensajeIngresaToken, this).Show();
                return;
            }

            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                ITelefonoConf objTelefonoConf = new TelefonoConf(path);

                // The token is sent together with the device id read in OnCreate.
                await objTelefonoConf.confirmarToken(Token, deviceId);
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Informacion(RecursosApp.MensajeTelefonoConfirmado, this).Show();

            }
            catch (ServiceException servce)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoConfirmado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        /// <summary>
        /// Asks for a new token using only the device id; the token field is left as it is.
        /// </summary>
        private async void SolicitarNuevamenteTelelefono()
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                ITelefonoConf objTelefonoConf = new TelefonoConf(path);

                await objTelefonoConf.solicitarToken(deviceId);
                await progress.Dismiss();
                Alert alerta = new Alert();
                // Success is reported with an Aviso alert, not Informacion as after confirming.
                alerta.Aviso(RecursosApp.MensajeNuevoToken, this).Show();

            }
            catch (ServiceException servce)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);

            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                // The generic failure text reuses the not-confirmed resource that the confirm path
                // also uses.
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoConfirmado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }


        /// <summary>
        /// Loads the stored number into the label. Failures are only written to the console, which
        /// leaves the label empty.
        /// </summary>
        private void numeroTelefono()
        {
           
            try

            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                var objTelefonoConf = new TelefonoConf(path);
                Telefono objTelefono = objTelefonoConf.obtener_telefono();
                // If obtener_telefono's result has no number, the label shows nothing.
                ConfTelText.Text = objTelefono.NoTelefono;
            }
            catch (ServiceException e)
            {
                System.Console.WriteLine("Error Service: " + e.Message);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error Generico: " + e.Message);
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Up arrow closes the screen; other items go to the base class.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
