/*
 * Shows the outcome of a roadside assistance report from the RespuestaAVQ JSON in "avqRespuesta".
 * The report text is always shown, while the provider id, provider name and estimated time rows
 * appear only when they have a value. When "ajsutador" carries "ajustador", the continue button
 * just closes this screen; otherwise it returns to MainActivity after a loading pause. Back does
 * nothing, so that button is the only way out.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;

using Newtonsoft.Json;
using DormeVel.Droid.Utils;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Poliza;
using Android.Locations;

namespace DormeVel.Droid
{
    [Activity(Theme = "@style/Theme.AppCompat.Translucent", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AsistenciaVialAutRespuesta : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var obj = Intent.GetStringExtra("avqRespuesta");
            var status = Intent.GetStringExtra("ajsutador");
            base.OnCreate(savedInstanceState);

            var resultado = JsonConvert.DeserializeObject<RespuestaAVQ>(obj);

            SetContentView(Resource.Layout.asistencia_exito_aut);
            RelativeLayout continuar = (RelativeLayout)FindViewById(Resource.Id.btnAvqContinuar);
            TextView tituloReporte = (TextView)FindViewById(Resource.Id.txtExitoRepAVQtitu);
            TextView reporte = (TextView)FindViewById(Resource.Id.txtExitoRepAVQ);
            RelativeLayout idP = (RelativeLayout)FindViewById(Resource.Id.valYbtnAVQExitoIDP);
            TextView tituloIDP = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoIDPtitu);
            TextView idP2 = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoIDP2);
            RelativeLayout nombreP = (RelativeLayout)FindViewById(Resource.Id.valYbtnAVQExitoNombreP);
            TextView tituloNombreP = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoNombrePtitu);
            TextView nombreP2 = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoNombreP2);
            RelativeLayout tiempoE = (RelativeLayout)FindViewById(Resource.Id.valYbtnAVQExitoTiempoE);
            TextView tituloTiempoE = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoTiempoEtitu);
            TextView tiempoE2 = (TextView)FindViewById(Resource.Id.valYbtnAVQExitoTiempoE2);
            TextView btnContinuar = (TextView)FindViewById(Resource.Id.txtAvqContinuar);

            reporte.Text = resultado.reporte;

            // Each optional row collapses with ViewStates.Gone when its value is null or empty.
            if (string.IsNullOrEmpty(resultado.idProv))
            {
                idP.Visibility = ViewStates.Gone;
            }
            else
            { idP2.Text = resultado.idProv; }
            if (string.IsNullOrEmpty(resultado.nombreProv)) { nombreP.Visibility = ViewStates.Gone; } else { nombreP2.Text = resultado.nombreProv; }
            if (string.IsNullOrEmpty(resultado.tiempoEstimado)) { tiempoE.Visibility = ViewStates.Gone; } else { tiempoE2.Text = resultado.tiempoEstimado; }



            btnContinuar.Click += async delegate {
                if (status== "ajustador")
                {
                    Finish();
                }
                else
                {
                    // The loading indicator shows for about a second before MainActivity is
                    // started, and for 100 ms after that before it is dismissed.
                    var progress = new AlertLoading(this);
                    progress.loading();
                    await Task.Delay(1000);
                    await CloseAll();
                    await Task.Delay(100);
                    await progress.Dismiss();
                }
            };
        }

        /// <summary>
        /// Starts MainActivity with ClearTop from a thread-pool task. With ClearTop, if
        /// MainActivity is already in the task, the activities above it are finished.
        /// </summary>
        public Task CloseAll()
        {
            return Task.Factory.StartNew(() =>
            {

                var intent = new Intent(this, typeof(MainActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                StartActivity(intent);

            });
        }

        public override void OnBackPressed()
        {
        }
        public override void Finish()
        {
            base.Finish();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }
    }
}
