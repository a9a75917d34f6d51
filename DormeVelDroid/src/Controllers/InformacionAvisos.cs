/*
 * Shows the notices screen. OnCreate loads the layout, styles the toolbar and starts
 * consultaAvisos without waiting. consultaAvisos fetches the notices from InformacionQ behind a
 * loading spinner and fills a ListView with one text row per notice. Errors end in an alert
 * instead of a list, and Home in the toolbar closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DormeVel.Exceptions;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Servicios.Informacion;

namespace DormeVel.Droid.Controllers
{
    /// <summary>
    /// Lists the insurer's notices, one row each with its date, name and description.
    /// </summary>
    [Activity(Label = " ", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionAvisos : AppCompatActivity
    {
        /// <summary>
        /// Static, so it holds the root layout of the most recently created instance. OnDestroy
        /// relies on OnCreate having set it, and empties that layout's children.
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
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.informacion_avisos);
            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            toolbar.Title = RecursosApp.Avisos;
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // consultaAvisos is async void and is not awaited, so OnCreate returns while the
            // request is still running and the list is filled later.
            consultaAvisos();
        }

        /// <summary>
        /// async void, so every error is caught here; each path dismisses the spinner first.
        /// </summary>
        private async void consultaAvisos()
        {
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                List<AvisoDetalles> avisos = await new InformacionQ().consultaAvisos();
                await progress.Dismiss();

                var avisosListView = FindViewById<ListView>(Resource.Id.avisosListView);
                // Each row is the three fields on separate lines: a notice with fecha F, nombre N
                // and descripcion D shows as F, then N, then D. An empty result gives an empty
                // list and no alert.
                avisosListView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1,
                    avisos.Select(a => a.fecha + "\n" + a.nombre + "\n" + a.descripcion).ToArray());
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                new Alert().Aviso(RecursosApp.MensajeNoAvisos, this).Show();
                Console.WriteLine("Error Generico: " + e.Message);
            }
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
