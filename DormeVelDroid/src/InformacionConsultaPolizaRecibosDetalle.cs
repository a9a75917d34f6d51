/*
 * Shows one receipt of a stored policy. OnCreate styles the toolbar and rebuilds the Poliza and
 * Recibos objects from the intent. It then fills the screen in label and value pairs: each label's
 * text comes from RecursosApp and the value beside it from the matching receipt property, with the
 * policy's alias on top. Home in the toolbar closes the screen.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DormeVel.DB.Entities;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using Newtonsoft.Json;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    /// <summary>
    /// Shows one receipt of the policy, both passed as JSON extras ("objectRecibo",
    /// "objectPoliza").
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaRecibosDetalle : AppCompatActivity
    {
        /// <summary>
        /// Static and overwritten by each new instance; OnDestroy empties the children of whichever
        /// layout it last pointed at.
        /// </summary>
        public static LinearLayout mainP;
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.DetalleRecibo;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.informacion_consulta_poliza_recibos_detalle);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.InformacionConsultaToolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Both extras must be present. GetStringExtra gives null for a missing key, and
            // JsonConvert.DeserializeObject throws ArgumentNullException on a null string, so the
            // screen fails to open.
            Poliza plz = JsonConvert.DeserializeObject<Poliza>(this.Intent.GetStringExtra("objectPoliza"));
            Recibos recibo = JsonConvert.DeserializeObject<Recibos>(this.Intent.GetStringExtra("objectRecibo"));

            // Values are shown as the receipt stores them, as strings with no formatting here; a
            // null property leaves its TextView empty.
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextAlias).Text = plz.Alias;
            FindViewById<TextView>(Resource.Id.textViewRecibo).Text = RecursosApp.Recibo;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextRecibo).Text = recibo.NumeroRecibo;
            FindViewById<TextView>(Resource.Id.textViewEndoso).Text = RecursosApp.Endoso;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextEndoso).Text = recibo.Endoso;
            FindViewById<TextView>(Resource.Id.textViewFechaVencimiento).Text = RecursosApp.FechaVencimiento;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextFechaVencimiento).Text = recibo.FechaVencimiento;
            FindViewById<TextView>(Resource.Id.textViewImporte).Text = RecursosApp.Importe;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextImporte).Text = recibo.Importe;
            FindViewById<TextView>(Resource.Id.textViewFechaPago).Text = RecursosApp.FechaPago;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextFechaPago).Text = recibo.FechaPago;
            FindViewById<TextView>(Resource.Id.textViewEstado).Text = RecursosApp.Estado;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextEstado).Text = recibo.Estado;
        }

        /// <summary>
        /// Home is the up arrow enabled in OnCreate, and finishing returns to the screen that
        /// started this one. Any other item goes to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
