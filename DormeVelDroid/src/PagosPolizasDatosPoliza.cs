/*
 * Shows a policy's details as the first step of the payment flow and moves on to the receipt
 * screen. OnCreate reads two JSON strings from the launching Intent under the keys "object" and
 * "objectPoliza" and deserializes them into a ConsultaPago and a Poliza. It fills the captions
 * from ResX.RecursosApp and the values from the policy nested in ConsultaPago. When ConsultaPago
 * carries a msjRecibos message, that message is shown and the pay button is removed, so the flow
 * stops here. Otherwise the button serializes both objects again under the same keys and starts
 * PagosPolizasReciboPagar, which reads them back the same way.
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
    [Activity(Label = "", ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class PagosPolizasDatosPoliza : AppCompatActivity
    {
        //Controles
        LinearLayout mainP;
        /// <summary>
        /// Caption labels; their text comes from the resource strings, not from the payment data.
        /// </summary>
        TextView PagosTxtNumPoliza, PagosTxtDatosVehiculo, PagosTxtModelo, PagosTxtSerie, PagosTxtNombreAsegurado;
        /// <summary>
        /// Value fields filled from ConsultaPago.poliza, plus MensajeRecibos for the optional
        /// receipts message.
        /// </summary>
        TextView PagoTextsNumeroPoliza, PagosTextDatosVehiculo, PagosTextModelo, PagosTextSerie, PagosTextNombreAsegurado, MensajeRecibos;
        Button ButtonReciboPagar;
        /// <summary>
        /// Kept as a field and replaced with a new Intent on every click of the pay button.
        /// </summary>
        Intent intent;

        /// <summary>
        /// Clears the root layout's children after the base teardown, then forces a garbage
        /// collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = ResX.RecursosApp.DatosPoliza;
            base.OnCreate(savedInstanceState);
            //Recuperamos parametros
            var detailJson = Intent.GetStringExtra("object");
            // Both extras are deserialized below without any check, so the code expects each one
            // to hold JSON for its type.
            var polizaJson = Intent.GetStringExtra("objectPoliza");
            //Parametro
            DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago detalle = JsonConvert.DeserializeObject<DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago>(detailJson);
            //View
            SetContentView(Resource.Layout.activity_pagos_poliza_datos_poliza);
            //Buscamos el layout principal
            mainP = FindViewById<LinearLayout>(Resource.Id.mainPD);
            //Toolbar
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            //Agregamos el titulo de Toolbar
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            //Agregamos ToolBar
            SetSupportActionBar(toolbar);
            //Boton Back
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            //Parametro
            DormeVel.Modelo.Configuracion.Poliza plz = JsonConvert.DeserializeObject<DormeVel.Modelo.Configuracion.Poliza>(polizaJson);
            //TextView Labels
            PagosTxtNumPoliza = FindViewById<TextView>(Resource.Id.PagosTxtNumPoliza);
            PagosTxtDatosVehiculo = FindViewById<TextView>(Resource.Id.PagosTxtDatosVehiculo);
            PagosTxtModelo = FindViewById<TextView>(Resource.Id.PagosTxtModelo);
            PagosTxtSerie = FindViewById<TextView>(Resource.Id.PagosTxtSerie);
            PagosTxtNombreAsegurado = FindViewById<TextView>(Resource.Id.PagosTxtNombreAsegurado);
            //Textview
            PagoTextsNumeroPoliza = FindViewById<TextView>(Resource.Id.PagoTextsNumeroPoliza);
            PagosTextDatosVehiculo = FindViewById<TextView>(Resource.Id.PagosTextDatosVehiculo);
            PagosTextModelo = FindViewById<TextView>(Resource.Id.PagosTextModelo);
            PagosTextSerie = FindViewById<TextView>(Resource.Id.PagosTextSerie);
            PagosTextNombreAsegurado = FindViewById<TextView>(Resource.Id.PagosTextNombreAsegurado);
            MensajeRecibos = FindViewById<TextView>(Resource.Id.MensajeRecibos);
            //Buttons
            ButtonReciboPagar = FindViewById<Button>(Resource.Id.ButtonReciboPagar);
            //Visibilidad
            MensajeRecibos.Visibility = Android.Views.ViewStates.Invisible;
            // Invisible rather than Gone keeps the message's space in the layout when there is
            // nothing to show. Any non-null msjRecibos, even an empty one, makes the message
            // visible and removes the button, so the user cannot reach the receipt screen from
            // here.
            if (detalle.msjRecibos != null)
            {
                MensajeRecibos.Visibility = Android.Views.ViewStates.Visible;
                MensajeRecibos.Text = detalle.msjRecibos;
                ButtonReciboPagar.Visibility = Android.Views.ViewStates.Gone;
            }
            //Eventos
            ButtonReciboPagar.Click += (b, e) => {
                // The handler captures the objects deserialized in this OnCreate call.
                reciboPagar(plz, detalle);
            };
            //Informacion para mostrar y agregar valores
            ButtonReciboPagar.Text = ResX.RecursosApp.ReciboAPagar;
            PagosTxtNumPoliza.Text = ResX.RecursosApp.NumeroPoliza;
            PagosTxtDatosVehiculo.Text = ResX.RecursosApp.DatosVehiculo;
            PagosTxtModelo.Text = ResX.RecursosApp.Modelo;
            PagosTxtSerie.Text = ResX.RecursosApp.Serie;
            PagosTxtNombreAsegurado.Text = ResX.RecursosApp.NombreAsegurado;

            // All five values come from the policy nested in ConsultaPago, not from the separate
            // Poliza extra.
            PagoTextsNumeroPoliza.Text = detalle.poliza.numero;
            PagosTextDatosVehiculo.Text = detalle.poliza.vehiculo;
            PagosTextModelo.Text = detalle.poliza.modelo;
            PagosTextSerie.Text = detalle.poliza.serie;
            PagosTextNombreAsegurado.Text = detalle.poliza.asegurado;
        }
        /// <summary>
        /// async void so it can run from the click event. The loading alert is dismissed, and the
        /// dismissal awaited, before the next activity starts. Each catch also dismisses it before
        /// showing an error alert and writing to the console.
        /// </summary>
        private async void reciboPagar(DormeVel.Modelo.Configuracion.Poliza plz, DormeVel.Rest.Modelo.PagoPoliza.ConsultaPago detalle)
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                intent = new Intent(this, typeof(PagosPolizasReciboPagar));
                // These are the same keys this screen reads in OnCreate, and the receipt screen
                // reads the same ones.
                intent.PutExtra("object", JsonConvert.SerializeObject(detalle));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (DormeVel.Exceptions.ServiceException se)
            {
                await progress.Dismiss();
                // A ServiceException shows its own message to the user; any other exception shows
                // the generic payment-info error text.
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
            // Home is the up arrow enabled in OnCreate. Finishing closes this screen, and
            // returning true marks the item as handled.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
