/*
 * Shows the receipt returned by the payment service and takes the user back to the main screen.
 * OnCreate reads a ReciboDeducibleDetalle from the "object" extra and copies each of its fields
 * into its own label, unformatted. The return button, the back key and the toolbar home item all
 * go through FinishClean. Each way out therefore ends at MainActivity rather than at the payment
 * screens behind it.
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
using Android.Graphics;
using Android.Views;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeduciblePagoRealizado : AppCompatActivity
    {
        LinearLayout mainP;

        TextView DeducibleTextPoliza;
        TextView DeducibleTextInciso;
        TextView DeduciblTextReporte;
        TextView DeducibleTextSiniestro;
        TextView DeducibleTextTarjetahabiente;
        TextView DeducibleTextAutorizacion;
        TextView DeducibleTextFolio;
        TextView DeducibleTextFechaPago;
        TextView DeducibleTextTipoPago;
        TextView DeducibleTextTarjeta;
        TextView DeducibleTextImporte;
        TextView DeducibleTextMensaje;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Empties the root layout after the base teardown and forces a full garbage
            // collection; mainP must have been set in OnCreate.
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.PagoRealizado;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_deducible_pagos_pago_realizado);

            string pDR = Intent.GetStringExtra("object");
            // The extra is the JSON the confirmation screen built from the service reply; each
            // field is a string placed in its label as received.
            ReciboDeducibleDetalle deducibleDetalle = JsonConvert.DeserializeObject<ReciboDeducibleDetalle>(pDR);

            mainP = FindViewById<LinearLayout>(Resource.Id.main);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            // The up arrow is hidden here, but OnOptionsItemSelected still routes the home item
            // through FinishClean.
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            
            DeducibleTextPoliza = FindViewById<TextView>(Resource.Id.deducibleTextPoliza);
            DeducibleTextInciso = FindViewById<TextView>(Resource.Id.deducibleTextInciso);
            DeduciblTextReporte = FindViewById<TextView>(Resource.Id.deduciblTextReporte);
            DeducibleTextSiniestro = FindViewById<TextView>(Resource.Id.deducibleTextSiniestro);
            DeducibleTextTarjetahabiente = FindViewById<TextView>(Resource.Id.deducibleTextTarjetahabiente);
            DeducibleTextAutorizacion = FindViewById<TextView>(Resource.Id.deducibleTextAutorizacion);
            DeducibleTextFolio = FindViewById<TextView>(Resource.Id.deducibleTextFolio);
            DeducibleTextFechaPago = FindViewById<TextView>(Resource.Id.deducibleTextFechaPago);
            DeducibleTextTipoPago = FindViewById<TextView>(Resource.Id.deducibleTextTipoPago);
            DeducibleTextTarjeta = FindViewById<TextView>(Resource.Id.deducibleTextTarjeta);
            DeducibleTextImporte = FindViewById<TextView>(Resource.Id.deducibleTextImporte);
            DeducibleTextMensaje = FindViewById<TextView>(Resource.Id.deducibleTextMensaje);

            DeducibleTextPoliza.Text = deducibleDetalle.poliza;
            DeducibleTextInciso.Text = deducibleDetalle.inciso;
            DeduciblTextReporte.Text = deducibleDetalle.reporte;
            DeducibleTextSiniestro.Text = deducibleDetalle.siniestro;
            DeducibleTextTarjetahabiente.Text = deducibleDetalle.titular;
            DeducibleTextAutorizacion.Text = deducibleDetalle.autorizacion;
            DeducibleTextFolio.Text = deducibleDetalle.folio;
            DeducibleTextFechaPago.Text = deducibleDetalle.fecha;
            DeducibleTextTipoPago.Text = deducibleDetalle.tipoPago;
            DeducibleTextTarjeta.Text = deducibleDetalle.tarjeta;
            DeducibleTextImporte.Text = deducibleDetalle.importe;
            DeducibleTextMensaje.Text = deducibleDetalle.msjFactura;

            Button btnRegresar = FindViewById<Button>(Resource.Id.btn_regresar);
            btnRegresar.Click += (sender, e) =>
            {
                FinishClean();
            };
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // The base class sees every key first, but its result is ignored. The back key is
            // consumed and replaced by FinishClean; every other key returns false.
            base.OnKeyDown(keyCode, e);
            // KeyCodeFromString turns the key name into the back key's code.
            if (keyCode == KeyEvent.KeyCodeFromString("KEYCODE_BACK"))
            {
                FinishClean();
                return true;
            }
            return false;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                FinishClean();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows a loading dialog, starts MainActivity and then closes the dialog; this activity is
        /// not finished by an explicit call here.
        /// </summary>
        private async void FinishClean()
        {
            AlertLoading alertLoading = new AlertLoading(this);
            alertLoading.loading();
            Intent intent = new Intent(this, typeof(MainActivity));
            // If MainActivity is already in the task, ClearTop closes every activity above it,
            // including this one and the earlier payment screens.
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            await alertLoading.Dismiss();
        }
    }
}
