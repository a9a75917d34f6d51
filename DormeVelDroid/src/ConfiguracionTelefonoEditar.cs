/*
 * Lets the user change their own registered phone number. OnCreate pre-fills the field with the
 * number from TelefonoConf.obtener_telefono, and the button sends the edited text with the Android
 * ID to TelefonoConf.editarTelefono. The input must be exactly nine characters. The request runs
 * behind a loading dialog, every outcome ends in an alert, and the screen stays open.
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
using DormeVel.Servicios.Configuracion;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.ResX;
using Android.Graphics;

using AlertDialog = Android.App.AlertDialog;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionTelefonoEditar : AndroidX.AppCompat.App.AppCompatActivity
    {
        EditText ConfTelTextEditar;
        LinearLayout mainP;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.EditarTelefono;
            
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.style_activity_conftel_editar);
            mainP = FindViewById<LinearLayout>(Resource.Id.linearLayoutprincipal);
            mainP.Visibility = ViewStates.Visible;

            AndroidX.AppCompat.Widget.Toolbar mToolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarConfTelefonoEditar);
            mToolBar.SetTitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            mToolBar.SetBackgroundColor(Color.White);

            SetSupportActionBar(mToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            ConfTelTextEditar = FindViewById<EditText>(Resource.Id.TxtEditarNumeroTelefono);
            // Cleared first, so if numeroTelefono fails the field starts empty and the user types
            // the number from scratch.
            ConfTelTextEditar.Text = "";
            numeroTelefono();

            Button btn = FindViewById<Button>(Resource.Id.btnGuardarEditarTelefono);
            btn.Text = RecursosApp.Agregar;
            // The handler reads the field at click time through EditarTelelefono.
            btn.Click += delegate
            {
                EditarTelelefono();
            };
        }
        /// <summary>
        /// async void so it can serve as a click target; exceptions from the awaited calls are
        /// caught inside.
        /// </summary>
        private async void EditarTelelefono()
        {
            String Telefono = ConfTelTextEditar.Text;

            // A length check only: "1234567890" has 10 characters and is rejected with no request,
            // while an unchanged nine-character stored number passes.
            if (Telefono.Length != 9)
            {
                Alert alerta = new Alert();
                alerta.Aviso(RecursosApp.MensajeLongitudTelefono, this).Show();
                return;
            }
            // The Android ID is read only after validation passes.
            String deviceId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                ITelefonoConf objTelefonoConf = new TelefonoConf(path);
                // Only the new number and the device id are sent; the previous number is not
                // passed.
                await objTelefonoConf.editarTelefono(Telefono, deviceId);
                await progress.Dismiss();
                Alert alerta = new Alert();
            alerta.Informacion(RecursosApp.MensajeTelefonoActualizado, this).Show();
                
            }
            catch (ServiceException servce)
            {
                // The service's message is shown as is; other exceptions get the generic
                // not-edited text.
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(servce.Message, this).Show();
                System.Console.WriteLine("Error Service: " + servce.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alerta = new Alert();
                alerta.Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeTelefonoNoEditado), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        /// <summary>
        /// Pre-fills the field with the stored number. Failures are only logged, so the screen
        /// still opens with an empty field.
        /// </summary>
        private void numeroTelefono()
        {
            try

            {
                var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                var objTelefonoConf = new TelefonoConf(path);
                Telefono objTelefono = objTelefonoConf.obtener_telefono();
                ConfTelTextEditar.Text = objTelefono.NoTelefono;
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
