/*
 * Registers the user's own phone number. If the typed number is exactly nine characters, it goes
 * with the Android ID to TelefonoConf.agregarTelefono behind a loading dialog. On success a
 * non-cancelable dialog shows the SMS message, and its accept button opens
 * ConfiguracionTelefonoConToken, where the token is confirmed, then closes this screen. A service
 * failure shows the exception's message and any other failure a generic one; the screen stays open
 * for another try.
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
    public class ConfiguracionTelefonoAgregar : AndroidX.AppCompat.App.AppCompatActivity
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

            this.Title = RecursosApp.AgregarTelefono;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.style_activity_conftel_agregar);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;
            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfTelefonoAgregar);
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);

            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            DigitosTextDigitos = FindViewById<EditText>(Resource.Id.TxtDigitos);
            // Only the hint is set; the field starts empty on every launch.
            DigitosTextDigitos.Hint = RecursosApp.Digitos;

            Button btn = FindViewById<Button>(Resource.Id.btnAgregarTelefono);
            btn.Text = RecursosApp.Agregar;
            // The handler reads the field at click time through AgregarTelelefono.
            btn.Click += delegate
            {
                AgregarTelelefono();
            };

        }

        /// <summary>
        /// async void so it can serve as a click target; exceptions from the awaited calls are
        /// caught inside.
        /// </summary>
        private async void AgregarTelelefono()
        {
            String Telefono = DigitosTextDigitos.Text;
            String deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // A length check only: "1234567890" has 10 characters and gets the alert before any
            // loading dialog or request.
            if (Telefono.Length != 9)
            {
                Alert alerta = new Alert();
                alerta.Aviso(RecursosApp.MensajeLongitudTelefono, this).Show();
                return;
            }

            // Shown only after validation, so the early return never leaves it on screen.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                ITelefonoConf objTelefonoConf = new TelefonoConf(path);

                // If this throws, control jumps to the catches, so the token screen only opens
                // after a completed registration.
                await objTelefonoConf.agregarTelefono(Telefono, deviceId);
                await progress.Dismiss();
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.SetTitle(RecursosApp.Informacion);
                // Back and outside taps cannot dismiss the dialog, so Aceptar is its only exit and
                // the only route to the token screen.
                builder.SetCancelable(false);
                builder.SetMessage(RecursosApp.MensajeSMS);
                builder.SetPositiveButton(RecursosApp.Aceptar, (c, ev) =>
                {
                // The token screen is started before Finish, so Back from it does not return to
                // this form.
                Intent activity_receptorAgregar = new Intent(this, typeof(ConfiguracionTelefonoConToken));
                    StartActivity(activity_receptorAgregar);
                    Finish();
                });
                builder.Show();
            }
            catch (ServiceException servce)
            {
                // The service's message is shown as is; other exceptions get the generic not-added
                // text.
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoAgregado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Up arrow closes the form; other items go to the base class.
            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
