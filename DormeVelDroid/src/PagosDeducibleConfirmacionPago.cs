/*
 * Shows the payment the user is about to make and sends it once they confirm. OnCreate reads two
 * JSON extras and fills the labels from them: "object" is a ConsultaDeducible with the policy,
 * claim, vehicle and amount, and "objectRequest" is the ReciboDeducibleRestRequest built on the
 * previous screen. The confirm button passes that same request to detallesPago, which calls the
 * payment service behind a loading dialog. On success it opens PagosDeduciblePagoRealizado with
 * the service's reply serialized under "object"; on failure it stays here and shows an alert.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using System;
using DormeVel.Rest.Modelo.PagoDeducible;
using Newtonsoft.Json;
using DormeVel.ResX;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using DormeVel.Exceptions;
using DormeVel.Servicios;
using DormeVel.Servicios.Pagos;
using Android.Graphics;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeducibleConfirmacionPago : AppCompatActivity
    {
        LinearLayout mainP;
        TextView DeducibleTextPoliza;
        TextView DeducibleTextSiniestro;
        TextView DeducibleTextVehiculo;
        TextView DeducibleTextTarjeta;
        TextView DeducibleTextImporte;
        TextView DeducibleTextTipoPago;

        /// <summary>
        /// Holds the intent to the receipt screen; it is assigned only in detallesPago, after the
        /// service call returns.
        /// </summary>
        Intent intent;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Empties the root layout after the base teardown, then forces a full garbage
            // collection; mainP is assigned in OnCreate, so that call must have reached the
            // FindViewById line.
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.ConfirmarPago;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_deducible_pagos_confirmacion_pago);

            string cve = Intent.GetStringExtra("object");
            // OnCreate has no fallback: both extras must be present and hold valid JSON for the
            // models the labels read.
            ConsultaDeducible consultaDeducible = JsonConvert.DeserializeObject<ConsultaDeducible>(cve);

            string pDR = Intent.GetStringExtra("objectRequest");
            ReciboDeducibleRestRequest deducibleRequest = JsonConvert.DeserializeObject<ReciboDeducibleRestRequest>(pDR);

            mainP = FindViewById<LinearLayout>(Resource.Id.main);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            DeducibleTextPoliza = FindViewById<TextView>(Resource.Id.deducibleTextPoliza);
            DeducibleTextSiniestro = FindViewById<TextView>(Resource.Id.deducibleTextSiniestro);
            DeducibleTextVehiculo = FindViewById<TextView>(Resource.Id.deducibleTextVehiculo);
            DeducibleTextTarjeta = FindViewById<TextView>(Resource.Id.deducibleTextTarjeta);
            DeducibleTextImporte = FindViewById<TextView>(Resource.Id.deducibleTextImporte);
            DeducibleTextTipoPago = FindViewById<TextView>(Resource.Id.deducibleTextTipoPago);

            DeducibleTextPoliza.Text = consultaDeducible.deducible.poliza;
            DeducibleTextSiniestro.Text = consultaDeducible.deducible.siniestro;
            DeducibleTextVehiculo.Text = consultaDeducible.deducible.vehiculo;
            DeducibleTextImporte.Text = consultaDeducible.deducible.importe;

            // The payment type is compared by enum name. For the MSI type the chosen months go in
            // front, e.g. vMSI "6" gives "6 - MSI"; any other type shows its name alone.
            if (deducibleRequest.tipoPago == TipoFormaPago.MSI.ToString())
            {
                DeducibleTextTipoPago.Text = deducibleRequest.vMSI + " - " + deducibleRequest.tipoPago;
            }else
            {
                DeducibleTextTipoPago.Text = deducibleRequest.tipoPago;
            }

            // Maps card type codes to display names; a code other than the three listed leaves the
            // name empty, so the label starts with " - ".
            string tipoTarjeta = "";
            if (deducibleRequest.tipoTarjeta == TipoTarjetaPago.AMEX.ToString())
            {
                tipoTarjeta = "America Express";
            }
            else if (deducibleRequest.tipoTarjeta == TipoTarjetaPago.MC.ToString())
            {
                tipoTarjeta = "MasterCard";
            }
            else if (deducibleRequest.tipoTarjeta == TipoTarjetaPago.V.ToString())
            {
                tipoTarjeta = "Visa";
            }

            // Shows only the last four characters of the card number. For 16 digits the start
            // index is 16 - 4 = 12; Math.Min keeps the index at 0 for shorter strings, so "12"
            // shows in full.
            DeducibleTextTarjeta.Text = tipoTarjeta +" - " + deducibleRequest.numeroTarjeta.Substring(deducibleRequest.numeroTarjeta.Length - Math.Min(4, deducibleRequest.numeroTarjeta.Length));
            
            Button btnConfirmar = FindViewById<Button>(Resource.Id.btn_confirmar);
            // The handler captures this deducibleRequest, so the request sent is exactly the one
            // on screen; each tap starts a new call.
            btnConfirmar.Click += (b, e) =>
            {
                detallesPago(deducibleRequest);
            };
        }

        /// <summary>
        /// Runs fire-and-forget from the click handler, and both catch blocks close the loading
        /// dialog before showing their alert.
        /// </summary>
        private async void detallesPago(ReciboDeducibleRestRequest deducibleRequest)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                //ENVIO DATOS A SERVICIO
                IPolizaPago polizaPago = new PolizaPago(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                ReciboDeducibleDetalle deducibleDetalle = await polizaPago.DeduciblePago(deducibleRequest);

                intent = new Intent(this, typeof(PagosDeduciblePagoRealizado));
                intent.PutExtra("object", JsonConvert.SerializeObject(deducibleDetalle));
                // The dialog is closed before the next activity starts; this screen is not
                // finished, so it stays in the back stack.
                await progress.Dismiss();
                StartActivity(intent);
                
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                // A ServiceException's message is shown to the user as it is; any other exception
                // gets the generic payment-error text, and its full ToString goes only to the
                // console.
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeErrorRealizarPago), this).Show();
                System.Console.WriteLine("Error Generico: " + ex?.ToString());
            }
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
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
