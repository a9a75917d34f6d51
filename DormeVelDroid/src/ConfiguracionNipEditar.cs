/*
 * Lets the user change the NIP by typing the current one and the new one twice. OnCreate sets up
 * the toolbar, the hints, the info text and the update button, whose click runs EditarNIP.
 * EditarNIP checks locally only that the two new entries match. It passes the current NIP to
 * NIPConf.editarNIP unchecked and shows a ServiceException message to the user as it stands. Any
 * other failure gets a generic message.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Renderscripts;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.ResX;
using System;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ConfiguracionNipEditar : AppCompatActivity
    {
        EditText ActualTextNIP, NuevoTextNIP, ConfirmarTextNIP;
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
            Title = DormeVel.ResX.RecursosApp.EditarNip;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ConfiguracionNipEditarActividad);

            this.mainP = base.FindViewById<LinearLayout>(Resource.Id.MainP);
            this.mainP.Visibility = ViewStates.Visible;

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            
            ActualTextNIP  = FindViewById<EditText>(Resource.Id.ActualTextNIP);
            NuevoTextNIP = FindViewById<EditText>(Resource.Id.NuevoTextNIP);
            ConfirmarTextNIP = FindViewById<EditText>(Resource.Id.ConfirmarTextNIP);

            var txtInfoNip = FindViewById<TextView>(Resource.Id.txtInfoNip);
            txtInfoNip.Text = ResX.RecursosApp.InfoNip2;

            this.ActualTextNIP.Hint = RecursosApp.NipActual;
            this.NuevoTextNIP.Hint = RecursosApp.NuevoNip;
            this.ConfirmarTextNIP.Hint = RecursosApp.ConfirmarNip;

            var EditarNIP = FindViewById<Button>(Resource.Id.EditarNIP);
            EditarNIP.Text = RecursosApp.Actualizar;

            EditarNIP.Click += delegate {
                this.EditarNIP();
            };            
        }

        /// <summary>
        /// Example: a new NIP of "1234" with a confirmation of "1243" stops at the match check, and
        /// no service call is made. An empty current-NIP field still reaches editarNIP, and so does
        /// a new NIP of any length.
        /// </summary>
        private void EditarNIP()
        {
            string old_nip = ActualTextNIP.Text;
            string nip = NuevoTextNIP.Text;
            string nipVerify = ConfirmarTextNIP.Text;

            if (nip != nipVerify) {
                new Alert().Aviso(RecursosApp.MensajeRevisarNip, this).Show();
                return;
            }

            try
            {
                // A new NIPConf is created for each attempt, rooted at the documents folder like
                // the add screen.
                DormeVel.Servicios.Configuracion.INIPConf nipConf = new DormeVel.Servicios.Configuracion.NIPConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                nipConf.editarNIP(old_nip, nip);
                new Alert().Informacion(RecursosApp.MensajeExitoActualizarNip, this).Show();
            }
            catch (ServiceException ex)
            {
                // The service's own message is displayed here, so its wording comes from NIPConf
                // rather than from RecursosApp.
                new Alert().Aviso(ex.Message, this).Show();
                System.Console.WriteLine("Error Servicio: " + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                // Failures other than ServiceException get the generic update-failed text, and the
                // details are logged to the console only.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeActualizarNip), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }

        /// <summary>
        /// The toolbar up arrow closes the screen without applying any change.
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
