/*
 * Lists the receipts of one policy and opens a receipt's detail screen on tap. It reads the
 * "objectPoliza" and "objectRecibos" JSON extras, shows the policy alias and binds the receipts to
 * RecibosAdapter. It also registers a click handler that looks up the tapped row in that same
 * list. A failure while deserializing or binding the receipts shows an alert instead of the list.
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
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;

using AndroidX.AppCompat.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaRecibos : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// This is static, so it refers to the container of the most recently created instance;
        /// OnDestroy clears whatever it refers to at that moment.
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
            this.Title = RecursosApp.Recibos;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.informacion_consulta_poliza_recibos);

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

            // The click handler and the adapter share this one list, so e.Position indexes the
            // entry the row shows: tapping row 2 opens recibos[2].
            List<Recibos> recibos;

            var pizzas = this.Intent.GetStringExtra("objectRecibos");

            try
            {
                recibos = JsonConvert.DeserializeObject<List<Recibos>>(pizzas);

                ListView recibosListView = FindViewById<ListView>(Resource.Id.infoDetalleRecibosListView);
                // The handler is registered before the adapter is set; no click can arrive until
                // rows exist.
                recibosListView.ItemClick += (sender, e) => {

                    var recibo = recibos[e.Position];

                    // The intent is built from ApplicationContext but started through this
                    // activity. The detail screen receives the receipt and the policy as the JSON
                    // extras "objectRecibo" and "objectPoliza".
                    Intent intent = new Intent(ApplicationContext, typeof(InformacionConsultaPolizaRecibosDetalle));

                    intent.PutExtra("objectRecibo", JsonConvert.SerializeObject(recibo));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));

                    StartActivity(intent);

                };
                RecibosAdapter mAdapterR = new RecibosAdapter(this, recibos);
                recibosListView.Adapter = mAdapterR;
            }

            catch (DormeVel.Exceptions.ServiceException se)
            {
                // A ServiceException shows its own message; any other exception gets the generic
                // receipts message.
                new Alert().Aviso(se.Message, this).Show();
            }
            catch (Exception)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarRecibos), this).Show();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                // Home is the toolbar's up arrow; it closes this screen and returns to the
                // previous one.
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }

}
