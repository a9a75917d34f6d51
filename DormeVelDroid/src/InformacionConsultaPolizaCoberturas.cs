/*
 * Shows the coverages of one policy. It is started with two JSON intent extras: "objectPoliza",
 * whose alias goes in the header, and "objectCoberturas", the list handed to CoberturasAdapter.
 * The toolbar serves as the action bar with an up arrow, and choosing the arrow finishes the
 * activity. If the coverage list cannot be deserialized or bound, an alert with a generic message
 * appears and the list stays empty.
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
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;

using AndroidX.AppCompat.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaCoberturas : AndroidX.AppCompat.App.AppCompatActivity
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
            this.Title = RecursosApp.Coberturas;
            base.OnCreate(savedInstanceState);

            // This must come before the FindViewById calls below, which only find views of the
            // layout already set.
            SetContentView(Resource.Layout.informacion_consulta_poliza_coberturas);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.InformacionConsultaToolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var polizaSeleccionada = this.Intent.GetStringExtra("objectPoliza");
            // Here the policy is used only for its alias.
            Poliza plz = JsonConvert.DeserializeObject<Poliza>(polizaSeleccionada);

            TextView apodoText = FindViewById<TextView>(Resource.Id.InformacionConsultaTextAlias);
            apodoText.Text = plz.Alias;


            var pizzas = this.Intent.GetStringExtra("objectCoberturas");

            try
            {
                // A JSON array of coverage objects is expected. Any exception from here to the
                // adapter assignment goes to the catch, which shows the coverage-specific generic
                // message.
                var coberturas = JsonConvert.DeserializeObject<List<Coberturas>>(pizzas);

                ListView coberturasListView = FindViewById<ListView>(Resource.Id.coberturasListView);

                CoberturasAdapter mAdapterC = new CoberturasAdapter(this, coberturas);
                coberturasListView.Adapter = mAdapterC;
            }
            catch (Exception)
            {
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarCoberturas), this).Show();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                // The toolbar's up arrow reports this id. Finishing returns to the screen that
                // started this activity.
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }

}
