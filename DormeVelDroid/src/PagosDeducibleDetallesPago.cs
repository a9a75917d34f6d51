/*
 * Reads a ConsultaDeducible as JSON from the "object" extra, shows its deducible fields, and
 * re-serializes the same object for whichever screen the user opens next. OnCreate sets the
 * consultaDeducible field and must run before anything else. The Siguiente button and the hidden
 * Valuacion menu item both read that field. Both also overwrite the shared intent field before
 * starting their activity. The Home button ends the screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.PagoDeducible;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    /// <summary>
    /// Shows one deducible from the ConsultaDeducible in the "object" extra and passes the same
    /// object on to the payment-data screen.
    /// </summary>
    [Activity(Label = "Deducible a pagar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeducibleDetallesPago : AppCompatActivity
    {
        /// <summary>
        /// Kept only so OnDestroy can empty the main layout.
        /// </summary>
        LinearLayout mainP;
        private TextView DeduciblesTextPoliza, DeduciblesTextInciso, DeduciblesTextReporte, DeduciblesTextSiniestro, DeduciblesTextVehiculo, DeduciblesTextSerie, DeduciblesTextImporte;
        private Button ButtonSiguiente;
        /// <summary>
        /// Set once in OnCreate and never changed afterwards. pagar and valuacionDetalle forward
        /// this same instance.
        /// </summary>
        private ConsultaDeducible consultaDeducible;
        /// <summary>
        /// Shared by pagar and valuacionDetalle, and each one replaces it before calling
        /// StartActivity, so no earlier extras carry over.
        /// </summary>
        private Intent intent;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Child views are removed only after the base teardown runs, and then a collection is
            // forced.
            mainP.RemoveAllViews();
            System.GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PagosDeducibleDetallePago);

            // The list screen writes this extra by serializing the ConsultaDeducible its service
            // call returned, so the JSON matches this type.
            String ob = Intent.GetStringExtra("object");
            // A null extra, or a response without a deducible, makes the text assignments below
            // throw.
            consultaDeducible = JsonConvert.DeserializeObject<ConsultaDeducible>(ob);

            mainP = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            Toolbar Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(Toolbar);
            // The up arrow raises the Home item, and OnOptionsItemSelected answers it by finishing
            // this screen.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            DeduciblesTextPoliza = FindViewById<TextView>(Resource.Id.DeduciblesTextPoliza);
            DeduciblesTextInciso = FindViewById<TextView>(Resource.Id.DeduciblesTextInciso);
            DeduciblesTextReporte = FindViewById<TextView>(Resource.Id.DeduciblesTextReporte);
            DeduciblesTextSiniestro = FindViewById<TextView>(Resource.Id.DeduciblesTextSiniestro);
            DeduciblesTextVehiculo = FindViewById<TextView>(Resource.Id.DeduciblesTextVehiculo);
            DeduciblesTextSerie = FindViewById<TextView>(Resource.Id.DeduciblesTextSerie);
            DeduciblesTextImporte = FindViewById<TextView>(Resource.Id.DeduciblesTextImporte);
            ButtonSiguiente = FindViewById<Button>(Resource.Id.DeduciblesButtonSiguiente);
            // The handler passes the field as it is when tapped, not a copy made here.
            ButtonSiguiente.Click += delegate
            {
                pagar(consultaDeducible);
            };

            // Each value is shown exactly as received, so importe keeps whatever format the
            // service sent.
            DeduciblesTextPoliza.Text = consultaDeducible.deducible.poliza;
            DeduciblesTextInciso.Text = consultaDeducible.deducible.inciso;
            DeduciblesTextReporte.Text = consultaDeducible.deducible.reporte;
            DeduciblesTextSiniestro.Text = consultaDeducible.deducible.siniestro;
            DeduciblesTextVehiculo.Text = consultaDeducible.deducible.vehiculo;
            DeduciblesTextSerie.Text = consultaDeducible.deducible.serie;
            DeduciblesTextImporte.Text = consultaDeducible.deducible.importe;

        }
        /// <summary>
        /// Only the serialization and navigation steps are inside the try. No service is called
        /// here, but the error handling follows the other screens.
        /// </summary>
        private async void pagar(ConsultaDeducible consultaDeducible)
        {
            // The loader opens before any work. It closes on every path before navigation or an
            // alert.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                intent = new Intent(this, typeof(PagosDeducibleDatosPago));
                // The object is serialized again instead of reusing the incoming string, so the
                // next screen gets JSON in the same shape this screen read.
                intent.PutExtra("object", JsonConvert.SerializeObject(consultaDeducible));
                // The loader is closed first so it is not left over the screen being opened.
                await progress.Dismiss();
                StartActivity(intent);

            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                await progress.Dismiss();

                // The service message is shown to the user as it is.
                Alert alert = new Alert();
                alert.Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert alert = new Alert();
                // Only a generic payment-info message reaches the user, and the exception text
                // goes to the console.
                alert.Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeErrorObtenerInfoPagos), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                // The valuation item can still be handled here even though the menu hides it.
                case Resource.Id.Valuacion:
                    valuacionDetalle();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // MyMenu is inflated before the lookup, because FindItem only sees items that are
            // already in the menu.
            MenuInflater.Inflate(Resource.Menu.MyMenu, menu);
            var menuItem = menu;
            if(menuItem != null)
            {
                // MyMenu is shared, and the Valuacion entry is hidden on this screen.
                menuItem.FindItem(Resource.Id.Valuacion).SetVisible(false);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        private void valuacionDetalle()
        {
            // The valuation screen gets the same JSON as the payment screen.
            intent = new Intent(this, typeof(PagosDeduciblesValuacion));
            intent.PutExtra("object", JsonConvert.SerializeObject(consultaDeducible));            
            StartActivity(intent);
        }
    }
}
