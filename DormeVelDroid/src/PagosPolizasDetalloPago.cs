/*
 * Shows the receipt of a completed payment. A PolizaPagoDetalle arrives as JSON in the "object"
 * extra, then ten caption views get localized labels and ten value views get the payment's fields.
 * Every exit (the finish button, the Back key and the Home item) goes through FinishClean.
 * FinishClean returns to MainActivity with ClearTop instead of simply finishing this screen.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using DormeVel.Rest.Modelo.PagoPoliza;
using Android.Content;
using Newtonsoft.Json;
using Android.Graphics;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    [Activity(
        Label = "",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosPolizasDetalloPago : AppCompatActivity
    {
        /// <summary>
        /// PagosTxt fields hold captions filled from string resources; the PagosText fields below
        /// hold the matching values from the payment.
        /// </summary>
        private TextView PagosTxtPoliza;
        private TextView PagosTxtInciso;
        private TextView PagosTxtTarjetaHabiente;
        private TextView PagosTxtRecibo;
        private TextView PagosTxtAutorizacion;
        private TextView PagosTxtFolio;
        private TextView PagosTxtFechaPago;
        private TextView PagosTxtTipoPago;
        private TextView PagosTxtTarjeta;
        private TextView PagosTxtImporte;
        /// <summary>
        /// Root layout, emptied in OnDestroy.
        /// </summary>
        private LinearLayout mainP;
        private TextView PagosTextPoliza;
        private TextView PagosTextInciso;
        private TextView PagosTextRecbo;
        private TextView PagosTextTarjetahabiente;
        private TextView PagosTextAutorizacion;
        private TextView PagosTextFolio;
        private TextView PagosTextFechaPago;
        private TextView PagosTextTipoPago;
        private TextView PagosTextTarjeta;
        private TextView PagosTextImporte;
        private TextView PagosTextMensaje;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            System.GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = ResX.RecursosApp.PagoRealizado;
            base.OnCreate(savedInstanceState);
            string Object = Intent.GetStringExtra("object");
            // The payment is deserialized before the layout is set; every value field below reads
            // from it.
            PolizaPagoDetalle datos = JsonConvert.DeserializeObject<PolizaPagoDetalle>(Object);
            SetContentView(Resource.Layout.PagosPolizasDeduciblePagoDetalle);

            mainP = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            Toolbar Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(Toolbar);
            // No up arrow is shown; exits go through the finish button or Back.
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            PagosTextPoliza = FindViewById<TextView>(Resource.Id.PagosTextPoliza);
            PagosTextInciso = FindViewById<TextView>(Resource.Id.PagosTextInciso);
            // Field PagosTextRecbo binds the view with id PagosTextRecibo.
            PagosTextRecbo = FindViewById<TextView>(Resource.Id.PagosTextRecibo);
            PagosTextTarjetahabiente = FindViewById<TextView>(Resource.Id.PagosTextTarjetahabiente);
            PagosTextAutorizacion = FindViewById<TextView>(Resource.Id.PagosTextAutorizacion);
            PagosTextFolio = FindViewById<TextView>(Resource.Id.PagosTextFolio);
            PagosTextFechaPago = FindViewById<TextView>(Resource.Id.PagosTextFechaPago);
            PagosTextTipoPago = FindViewById<TextView>(Resource.Id.PagosTextTipoPago);
            PagosTextTarjeta = FindViewById<TextView>(Resource.Id.PagosTextTarjeta);
            PagosTextImporte = FindViewById<TextView>(Resource.Id.PagosTextImporte);
            PagosTextMensaje = FindViewById<TextView>(Resource.Id.PagosSiniestrosTextMensaje);

            PagosTxtPoliza = FindViewById<TextView>(Resource.Id.PagosTxtPoliza);
            PagosTxtInciso = FindViewById<TextView>(Resource.Id.PagosTxtInciso);
            PagosTxtTarjetaHabiente = FindViewById<TextView>(Resource.Id.PagosTxtTarjetahabiente);
            PagosTxtRecibo = FindViewById<TextView>(Resource.Id.PagosTxtRecibo);
            PagosTxtAutorizacion = FindViewById<TextView>(Resource.Id.PagosTxtAutorizacion);
            PagosTxtFolio = FindViewById<TextView>(Resource.Id.PagosTxtFolio);
            PagosTxtFechaPago = FindViewById<TextView>(Resource.Id.PagosTxtFechaPago);
            PagosTxtTipoPago = FindViewById<TextView>(Resource.Id.PagosTxtTipoPago);
            PagosTxtTarjeta = FindViewById<TextView>(Resource.Id.PagosTxtTarjeta);
            PagosTxtImporte = FindViewById<TextView>(Resource.Id.PagosTxtImporte);


            // Captions come from localized resources and values from the payment, each shown as
            // received text with no formatting.
            PagosTxtPoliza.Text = ResX.RecursosApp.Poliza;
            PagosTxtInciso.Text = ResX.RecursosApp.Inciso;
            PagosTxtTarjetaHabiente.Text = ResX.RecursosApp.Tarjetahabiente;
            PagosTxtRecibo.Text = ResX.RecursosApp.Recibo;
            PagosTxtAutorizacion.Text = ResX.RecursosApp.Autorizacion;
            PagosTxtFolio.Text = ResX.RecursosApp.Folio;
            PagosTxtFechaPago.Text = ResX.RecursosApp.FechaPago;
            PagosTxtTipoPago.Text = ResX.RecursosApp.TipoPago;
            PagosTxtTarjeta.Text = ResX.RecursosApp.Tarjeta;
            PagosTxtImporte.Text = ResX.RecursosApp.Importe;


            PagosTextPoliza.Text = datos.poliza;
            PagosTextInciso.Text = datos.inciso;
            PagosTextRecbo.Text = datos.recibo;
            PagosTextTarjetahabiente.Text = datos.titular;
            PagosTextAutorizacion.Text = datos.autorizacion;
            PagosTextFolio.Text = datos.folio;
            PagosTextFechaPago.Text = datos.fecha;
            PagosTextTipoPago.Text = datos.tipoPago;
            PagosTextTarjeta.Text = datos.tarjeta;
            PagosTextImporte.Text = datos.importe;

            var cancel = FindViewById<Button>(Resource.Id.DeduciblesButtonSiguiente);
            // Despite its local name, this button ends the flow through FinishClean rather than a
            // plain Finish.
            cancel.Text = ResX.RecursosApp.Terminar;
            cancel.Click += delegate{
                FinishClean();
            };

        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // The base handler runs first and its result is ignored.
            base.OnKeyDown(keyCode, e);
            // KeyCodeFromString("KEYCODE_BACK") gives the Back key code; returning true consumes
            // Back so the default finish does not run, while other keys return false.
            if (keyCode == KeyEvent.KeyCodeFromString("KEYCODE_BACK"))
            {
                FinishClean();
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home also goes through FinishClean, matching Back and the finish button.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                FinishClean();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// async void, so callers do not wait. It shows a loading dialog and starts MainActivity
        /// with ClearTop; when MainActivity is already in the task, this closes every activity
        /// above it, including this one. It then awaits the dialog's dismissal.
        /// </summary>
        private async void FinishClean()
        {
            AlertLoading alertLoading = new AlertLoading(this);
            alertLoading.loading();
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            await alertLoading.Dismiss();
        }
    }
}
