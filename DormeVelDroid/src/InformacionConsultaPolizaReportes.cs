/*
 * Lists the claim reports of one policy and, on tap, fetches that report's details before opening
 * the detail screen. OnCreate reads the "objectPoliza" and "objectReportes" JSON extras, shows the
 * alias and binds the Siniestro list to ReportesAdapter. A tap passes the chosen entry and the
 * policy to reporteDetalle. That method awaits the service behind a loading dialog, then either
 * starts the detail screen or shows an alert.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Widget;
using ZXing.Mobile;
using DormeVel.DB.Entities;
using Newtonsoft.Json;
using DormeVel.Modelo;
using Android.Telephony;
using Android.Graphics;
using DormeVel.Rest.Modelo;
using static Android.Widget.AdapterView;
using static Android.Views.View;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Servicios;
using DormeVel.Exceptions;
using DormeVel.Servicios.Informacion;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;

using AndroidX.AppCompat.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaReportes : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// This is static, so it refers to the container of the most recently created instance;
        /// OnDestroy clears it at that moment.
        /// </summary>
        public static LinearLayout mainP;
        protected override void OnDestroy()//usamos esta funcion para optimizar codigo y que cuando se destruya esta actividad, es decir, que el usuario salga de esta actividad, se libere de la memoria por completo y el codigo recolector de datos pueda optimizar
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.Reportes;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.informacion_consulta_poliza_reportes);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.InformacionConsultaToolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var polizaSeleccionada = this.Intent.GetStringExtra("objectPoliza");
            Poliza plz = JsonConvert.DeserializeObject<Poliza>(polizaSeleccionada);

            TextView apodoText = FindViewById<TextView>(Resource.Id.InformacionConsultaTextAlias);
            apodoText.Text = plz.Alias;

            var reportesResult = this.Intent.GetStringExtra("objectReportes");
            // A JSON array of Siniestro is expected. This one list instance feeds both the adapter
            // and the click handler.
            var reportes = JsonConvert.DeserializeObject<List<Siniestro>>(reportesResult);

            ListView reportesListView = FindViewById<ListView>(Resource.Id.reportesListView);

            reportesListView.ItemClick += (sender, e) => {

                // e.Position indexes the list the adapter was built from, so tapping row 0 sends
                // reportes[0].
                var objReporte = reportes[e.Position];
                reporteDetalle(objReporte, plz);
            };

            ReportesAdapter mAdapterR = new ReportesAdapter(this, reportes);
            reportesListView.Adapter = mAdapterR;

        }
        /// <summary>
        /// Queries one report's detail by policy number, inciso and the entry's reporte value. It
        /// then opens InformacionConsultaPolizaReportesDetalle with the detail and the policy as
        /// the JSON extras "objectReporte" and "objectPoliza".
        /// </summary>
        private async void reporteDetalle(Siniestro objReporte, Poliza plz)
        {
            AlertLoading progress = new AlertLoading(this);
            // The dialog is shown before the try. Every path inside the try dismisses it: on
            // success before the intent is built, and in each catch before the alert.
            progress.loading();
            try
            {
                var detallesReporte = await new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)).consultaDetalleSiniestros(plz.Numero, plz.Inciso, objReporte.reporte);
                await progress.Dismiss();

                Intent intent = new Intent(ApplicationContext, typeof(InformacionConsultaPolizaReportesDetalle));
                intent.PutExtra("objectReporte", JsonConvert.SerializeObject(detallesReporte));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                // A ServiceException shows its own message; the other catch uses the generic
                // report-detail message. Both also write the message to the console.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
                Console.WriteLine("Error Service: " + se.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoConsultaDetalleReporte), this).Show();
                Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                // The toolbar's up arrow reports this id; finishing closes the list.
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }

}
