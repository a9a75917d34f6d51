/*
 * Lists the coverage lines of a valuation, with the total amount above them. OnCreate reads a
 * ConsultaDeducible from the "object" extra and keeps it in a field. It writes the total label,
 * then binds valuacion.cobertura to the list through DeducibleCoberturasAdapter.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using DormeVel.Rest.Modelo.PagoDeducible;
using System.Collections.Generic;
using System;
using Android.Widget;
using Android.Content.PM;
using Newtonsoft.Json;
using Android.Graphics;
using DormeVel.ResX;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeduciblesValuacion : AppCompatActivity
    {
        LinearLayout mainP;
        /// <summary>
        /// Set from the intent extra in OnCreate before any view is filled.
        /// </summary>
        ConsultaDeducible consultaDeducible;
        ListView listViewValuacion;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Empties the root layout after the base teardown and forces a garbage collection.
            mainP.RemoveAllViews();
            GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = RecursosApp.Valuacion;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_deducible_pagos_valuacion);

            string cve = Intent.GetStringExtra("object");
            consultaDeducible = JsonConvert.DeserializeObject<ConsultaDeducible>(cve);

            mainP = FindViewById<LinearLayout>(Resource.Id.main);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // The amount string is used as received; e.g. an importe of "1,500.00" shows as the
            // localized Total text followed by ": 1,500.00".
            FindViewById<TextView>(Resource.Id.pagosTvTotal).Text = RecursosApp.Total + ": " + consultaDeducible.deducible.importe;

            listViewValuacion = FindViewById<ListView>(Resource.Id.listViewValuacion);

            List<CoberturaDetalle> coberturas = consultaDeducible.valuacion.cobertura;

            listViewValuacion.ItemClick += (sender, e) =>
            {
                CoberturaDetalle cobertura = coberturas[e.Position];
            };
            // The adapter gets the same list the click handler indexes, so list positions match
            // indexes in coberturas.
            DeducibleCoberturasAdapter adapter = new DeducibleCoberturasAdapter(this, coberturas);
            listViewValuacion.Adapter = adapter;

        }
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
