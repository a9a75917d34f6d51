/*
 * Shows one claim report of a stored policy. OnCreate styles the toolbar and turns the two JSON
 * extras back into a Poliza and a DetalleSiniestro. It then fills label and value pairs under the
 * policy's alias: the label text from RecursosApp, the value from the matching report field. Home
 * in the toolbar closes the screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Poliza;
using Newtonsoft.Json;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    /// <summary>
    /// Shows one claim's detail of the policy, both passed as JSON extras ("objectReporte",
    /// "objectPoliza"); the status history is listed one line per status.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaReportesDetalle : AppCompatActivity
    {
        /// <summary>
        /// Static and overwritten by each new instance; OnDestroy empties whichever layout it last
        /// held.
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
            this.Title = RecursosApp.DetalleReporte;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.informacion_consulta_poliza_reportes_detalle);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.InformacionConsultaToolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A missing extra makes GetStringExtra return null, and JsonConvert.DeserializeObject
            // throws ArgumentNullException on null, so both extras are required to open the
            // screen.
            Poliza plz = JsonConvert.DeserializeObject<Poliza>(this.Intent.GetStringExtra("objectPoliza"));
            DetalleSiniestro reporte = JsonConvert.DeserializeObject<DetalleSiniestro>(this.Intent.GetStringExtra("objectReporte"));

            FindViewById<TextView>(Resource.Id.InformacionConsultaTextAlias).Text = plz.Alias;
            FindViewById<TextView>(Resource.Id.textViewReporte).Text = RecursosApp.Reporte;
            // Report fields arrive as strings and are shown unchanged; dates such as
            // fechaSiniestro get no formatting here.
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextReporte).Text = reporte.reporte;
            FindViewById<TextView>(Resource.Id.textViewSiniestro).Text = RecursosApp.Siniestro;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextSiniestro).Text = reporte.siniestro;
            FindViewById<TextView>(Resource.Id.textViewFecha).Text = RecursosApp.Fecha;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextFecha).Text = reporte.fechaSiniestro;
            FindViewById<TextView>(Resource.Id.textViewTipoSiniestro).Text = RecursosApp.TipoSiniestro;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextTipoSiniestro).Text = reporte.tipoSiniestro;
            FindViewById<TextView>(Resource.Id.textViewCausa).Text = RecursosApp.Causa;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextCausa).Text = reporte.causa;
            FindViewById<TextView>(Resource.Id.textViewUbicacion).Text = RecursosApp.Ubicacion;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextUbicacion).Text = reporte.ubicacion;
            FindViewById<TextView>(Resource.Id.textViewConductor).Text = RecursosApp.Conductor;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextConductor).Text = reporte.conductor;
            FindViewById<TextView>(Resource.Id.textViewAjustador).Text = RecursosApp.Ajustador;
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextAjustador).Text = reporte.ajustador;
            FindViewById<TextView>(Resource.Id.textViewEstatus).Text = RecursosApp.Estatus;
            // Each status becomes its fecha, a space, then its estatus. The entries are joined
            // with newlines in list order, with none after the last. Two statuses with fechas A
            // and B and estatus X and Y give "A X" on the first line and "B Y" on the second. An
            // empty list shows nothing, and a null estatus list makes Select throw
            // ArgumentNullException.
            FindViewById<TextView>(Resource.Id.InformacionConsultaTextEstatus).Text = string.Join("\n", reporte.estatus.Select(s => s.fecha + " " + s.estatus));
        }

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
