/*
 * Shows the receipt to be paid, as the step between the policy details and the payment data
 * screen. OnCreate reads the same two JSON extras, "object" and "objectPoliza", that
 * PagosPolizasDatosPoliza sends, and deserializes them into a ConsultaPago and a Poliza. It fills
 * four values from ConsultaPago.recibo beside captions from the resource strings. The Siguiente
 * button serializes both objects again under the same keys and starts PagosPolizasDatosPago,
 * behind a loading alert that is dismissed before the activity starts.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using Newtonsoft.Json;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PagosPolizasReciboPagar : AppCompatActivity
    {
        //Controles
        LinearLayout mainP;
        /// <summary>
        /// Caption labels whose text comes from ResX.RecursosApp.
        /// </summary>
        TextView PolizaTxtNumRecibo, PolizaTxtEndoso, PolizaTxtPagarAntesDe, PolizaTxtImporte;
        /// <summary>
        /// Value fields filled straight from ConsultaPago.recibo.
        /// </summary>
        TextView PagoTextNumeroRecibo, PagosTextEndoso, PagosTextPagarAntesDe, PagosTextImporte;
        /// <summary>
        /// Replaced with a new Intent each time the next button is clicked.
        /// </summary>
        Intent intent;
        /// <summary>
        /// Empties the root layout after the base teardown, then forces a garbage collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = ResX.RecursosApp.ReciboAPagar;
            base.OnCreate(savedInstanceState);
            //Recuperamos parametros
            var detailJson = Intent.GetStringExtra("object");
            // These keys match what PagosPolizasDatosPoliza puts in its Intent.
            var polizaJson = Intent.GetStringExtra("objectPoliza");
            //Parametro
            DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago detalle = JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago>(detailJson);
            //View
            SetContentView(Resource.Layout.activity_pagos_poliza_recibo);
            //Buscamos el layout principal
            mainP = FindViewById<LinearLayout>(Resource.Id.mainPD);
            //Toolbar
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            //Agregamos el titulo de Toolbar
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            // Same toolbar styling as the policy details screen.
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            //Agregamos ToolBar
            SetSupportActionBar(toolbar);
            //Boton Back
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            //Parametro
            DormeVel.Modelo.Configuracion.Poliza plz = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(polizaJson);
            //TextView
            PagoTextNumeroRecibo = FindViewById<TextView>(Resource.Id.PagoTextNumeroRecibo);  
            PagosTextEndoso = FindViewById<TextView>(Resource.Id.PagosTextEndoso);
            PagosTextPagarAntesDe = FindViewById<TextView>(Resource.Id.PagosTextPagarAntesDe);
            PagosTextImporte = FindViewById<TextView>(Resource.Id.PagosTextImporte);
            //TextView Labels
            PolizaTxtNumRecibo = FindViewById<TextView>(Resource.Id.PolizaTxtNumRecibo);
            PolizaTxtEndoso = FindViewById<TextView>(Resource.Id.PolizaTxtEndoso);
            PolizaTxtPagarAntesDe = FindViewById<TextView>(Resource.Id.PolizaTxtPagarAntesDe);
            PolizaTxtImporte = FindViewById<TextView>(Resource.Id.PolizaTxtImporte);
            //Informacion para mostrar y agregar valores
            PagoTextNumeroRecibo.Text = detalle.recibo.numero;
            // Receipt fields are assigned as the strings held in recibo, so date and amount appear
            // exactly as they arrive, with no formatting here.
            PagosTextEndoso.Text = detalle.recibo.endoso;
            PagosTextPagarAntesDe.Text = detalle.recibo.fecha;
            PagosTextImporte.Text = detalle.recibo.importe;
            //Informacion para mostrar y agregar valores
            PolizaTxtNumRecibo.Text = ResX.RecursosApp.NumeroRecibo;
            PolizaTxtEndoso.Text = ResX.RecursosApp.Endoso;
            PolizaTxtPagarAntesDe.Text = ResX.RecursosApp.PagarAntesDe;
            PolizaTxtImporte.Text = ResX.RecursosApp.Importe;
            //Button
            Button button = FindViewById<Button>(Resource.Id.btnSiguientePagoPoliza);
            button.Text = ResX.RecursosApp.Siguiente;
            // The handler captures the objects deserialized in this OnCreate call.
            button.Click += (b, e) => {
                datosPago(plz, detalle);
            };
        }
        /// <summary>
        /// Same shape as the pay handler on the previous screen. Dismissing the loading alert is
        /// awaited before StartActivity, and both catch paths dismiss it before showing an error
        /// alert and logging to the console.
        /// </summary>
        private async void datosPago(DormeVel.Modelo.Configuracion.Poliza plz,DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago detalle)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                intent = new Intent(this, typeof(PagosPolizasDatosPago));
                // These are the same two keys this screen reads in OnCreate.
                intent.PutExtra("object", JsonConvert.SerializeObject(detalle));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                await progress.Dismiss();
                // A ServiceException shows its own message; any other exception shows the generic
                // payment-info error.
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeErrorObtenerInfoPagos), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }
        //Backbutton
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // The toolbar's up arrow closes this screen, and true marks the item as handled.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
