/*
 * Shows a confirmation summary of a policy payment and, when the user taps the pay button, submits
 * it and moves on to the payment detail screen. OnCreate reads three JSON strings from the
 * launching intent: the payment request, the selected policy and the payment query result. It
 * fills a read-only summary from them. The button handler passes the deserialized request and
 * policy to detallesPago, which calls the payment service behind a loading indicator. On success
 * it forwards the service result and the policy, again as JSON extras, to the next activity.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Newtonsoft.Json;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.PagoPoliza;
using DormeVel.Servicios;
using DormeVel.Servicios.Pagos;
using Android.Graphics;

namespace DormeVel.Droid{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class PagosPolizasConfirmacionPago : AndroidX.AppCompat.App.AppCompatActivity
    {
        LinearLayout mainP;

        TextView PagosTxtPoliza;
        TextView PagosTxtNumRecibo;
        TextView PagosTxtVehiculo;
        TextView PagosTxtPagarAntesDe;
        TextView PagosTxtTipoPago;
        TextView PagosTxtTarjeta;
        TextView PagosTxtImporte;
        TextView PagosTextPoliza;
        TextView PagosTextVehiculo;
        TextView PagosTextNumeroRecibo;
        TextView PagosTextPagarAntesDe;
        TextView PagosTextImporte;
        TextView PagosTextTarjeta;
        TextView PagosTextFormapago;

        Intent intent;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the root layout's children once the activity is being destroyed; mainP is
            // assigned in OnCreate, so this assumes OnCreate reached that point.
            mainP.RemoveAllViews();
            GC.Collect();
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The title is set before the toolbar is installed, and the toolbar installed as the
            // support action bar shows this activity title.
            Title = RecursosApp.ConfirmarPago;
            base.OnCreate(savedInstanceState);

            var detallePago = this.Intent.GetStringExtra("object");
            var polizaSeleccionada = this.Intent.GetStringExtra("objectPoliza");
            var detalleConsultaPago = this.Intent.GetStringExtra("objectConsultaPago");
            // Expects the "object", "objectPoliza" and "objectConsultaPago" extras set by
            // PagosPolizasDatosPago; if any is missing, deserializing it fails and this screen
            // cannot start.
            PolizaPagoRestRequest datosPago = JsonConvert.DeserializeObject<PolizaPagoRestRequest>(detallePago);
            // The payment query supplies the vehicle and receipt values shown below, while the
            // request supplies the policy number, payment type and card.
            ConsultaPago consultaPago = JsonConvert.DeserializeObject<ConsultaPago>(detalleConsultaPago);

            SetContentView(Resource.Layout.activity_pagospolizas_confirmacion);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainPolizas);
            
            AndroidX.AppCompat.Widget.Toolbar topBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.topBarP);
            topBar.SetTitleTextColor(Color.ParseColor("#910580"));
            topBar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            topBar.SetBackgroundColor(Color.White);
            SetSupportActionBar(topBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            
            // The policy is not displayed here; it is only carried through to the detail screen
            // after payment.
            Poliza seleccionada = JsonConvert.DeserializeObject<Poliza>(polizaSeleccionada);

            PagosTextPoliza = FindViewById<TextView>(Resource.Id.txtNumeroPoliza);
            PagosTextVehiculo = FindViewById<TextView>(Resource.Id.txtNombreVehiculo);
            PagosTextNumeroRecibo = FindViewById<TextView>(Resource.Id.txtNumeroRecibo);
            PagosTextPagarAntesDe = FindViewById<TextView>(Resource.Id.txtFechaPago);
            PagosTextImporte = FindViewById<TextView>(Resource.Id.txtImporteTotal);
            PagosTextTarjeta = FindViewById<TextView>(Resource.Id.txtNumeroTarjeta);
            PagosTextFormapago = FindViewById<TextView>(Resource.Id.txtFormaPago);

            PagosTxtPoliza = FindViewById<TextView>(Resource.Id.txtViewNumeroPoliza);
            PagosTxtNumRecibo = FindViewById<TextView>(Resource.Id.txtViewNumeroRecibo);
            PagosTxtVehiculo = FindViewById<TextView>(Resource.Id.txtViewNombreVehiculo);
            PagosTxtPagarAntesDe = FindViewById<TextView>(Resource.Id.txtViewFechaPago);
            PagosTxtTipoPago = FindViewById<TextView>(Resource.Id.txtViewFormaPago);
            PagosTxtTarjeta = FindViewById<TextView>(Resource.Id.txtViewNumeroTarjeta);
            PagosTxtImporte = FindViewById<TextView>(Resource.Id.txtViewImporteTotal);


            // The nested poliza and recibo objects must be present in the query JSON, otherwise
            // these assignments throw a NullReferenceException.
            PagosTextPoliza.Text = datosPago.poliza;
            PagosTextVehiculo.Text = consultaPago.poliza.vehiculo;
            PagosTextNumeroRecibo.Text = consultaPago.recibo.numero;
            PagosTextPagarAntesDe.Text = consultaPago.recibo.fecha;
            PagosTextImporte.Text = consultaPago.recibo.importe;
            
            // Captions come from the localized resource class, while the values above come from
            // the deserialized data.
            PagosTxtPoliza.Text = RecursosApp.Poliza;
            PagosTxtNumRecibo.Text = RecursosApp.NumeroRecibo;
            PagosTxtVehiculo.Text = RecursosApp.Vehiculo;
            PagosTxtPagarAntesDe.Text = RecursosApp.PagarAntesDe;
            PagosTxtTipoPago.Text = RecursosApp.TipoPago;
            PagosTxtTarjeta.Text = RecursosApp.Tarjeta;
            PagosTxtImporte.Text = RecursosApp.Importe;


            // Compares against enum names because tipoPago was stored with ToString(); MSI
            // payments also show the chosen number of months.
            if (datosPago.tipoPago == TipoFormaPago.MSI.ToString()){
                // For example, vMSI 6 with tipoPago "MSI" displays "6 - MSI".
                PagosTextFormapago.Text = datosPago.vMSI + " - " + datosPago.tipoPago;
            }else{
                PagosTextFormapago.Text = datosPago.tipoPago;
            }

            // If no enum name matches, the label stays empty and only the masked digits are shown.
            String tipoTarjetaSelected = "";
            if (datosPago.tipoTarjeta == TipoTarjetaPago.AMEX.ToString()){
                // Each branch maps an enum name stored in the request to a display name for the
                // card brand.
                tipoTarjetaSelected = "America Express";
            }else if (datosPago.tipoTarjeta == TipoTarjetaPago.MC.ToString()){
                tipoTarjetaSelected = "MasterCard";
            }else if (datosPago.tipoTarjeta == TipoTarjetaPago.V.ToString()){
                tipoTarjetaSelected = "Visa";
            }

            // Shows at most the last four digits; Math.Min keeps Substring in range for numbers
            // shorter than four characters, for example "4111111111111111" shows as "1111".
            PagosTextTarjeta.Text = tipoTarjetaSelected + " - " + datosPago.numeroTarjeta.Substring(datosPago.numeroTarjeta.Length - Math.Min(4, datosPago.numeroTarjeta.Length));
            Button btnPagar = FindViewById<Button>(Resource.Id.btnPago);
            btnPagar.Text = RecursosApp.Pagar;
            // The handler captures the policy and request deserialized above, so every tap submits
            // the same data, and each tap starts its own call.
            btnPagar.Click += delegate {
                detallesPago(seleccionada, datosPago);
            };

        }

        /// <summary>
        /// Sends the payment, then opens the detail screen with the service's result. A
        /// ServiceException message is shown to the user as it is; any other failure gets a generic
        /// message.
        /// </summary>
        async void detallesPago(Poliza plz,PolizaPagoRestRequest polizaPago){

            // The indicator is shown before the try block so that every path below, success or
            // either failure, can dismiss it.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            try{
                
                // The service is given the app's personal folder path for its local files.
                var servicePolizaPago = new PolizaPago(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                // The payment request is sent as received from the previous screen; if the call
                // throws, control jumps to a catch block and no navigation happens.
                PolizaPagoDetalle polizaPagada = await servicePolizaPago.polizaPago(polizaPago);
                intent = new Intent(this, typeof(PagosPolizasDetalloPago));
				// The detail screen receives the service result under "object" and the policy
				// under "objectPoliza", both serialized back to JSON strings.
				intent.PutExtra("object" ,JsonConvert.SerializeObject(polizaPagada));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                // The indicator is dismissed and awaited before the next activity starts, so it is
                // not left over this screen.
                await progress.Dismiss();
                StartActivity(intent);
                
			}catch (DormeVel.Exceptions.ServiceException se){
                
                await progress.Dismiss();
                // The service's own message text is shown to the user unchanged.
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
			}catch (Exception ex){
                
                await progress.Dismiss();
				// Any non-service failure, including deserialization or network errors, is shown
				// as one generic payment-error message, and the full exception is written only to
				// the console.
				new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeErrorRealizarPago), this).Show();
                System.Console.WriteLine("Error Generico: " + ex?.ToString());
			}

        }

        public override bool OnOptionsItemSelected(IMenuItem item){
            switch (item.ItemId)
            {
                // This handles the up arrow enabled on the toolbar in OnCreate; finishing returns
                // to the previous activity without paying.
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
            }
            // Any other menu item falls through to the default AppCompat handling.
            return base.OnOptionsItemSelected(item);
        }

    }
}
