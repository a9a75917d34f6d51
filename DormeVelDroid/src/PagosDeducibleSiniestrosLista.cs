/*
 * Lists DeducibleSiniestro records passed as a JSON array in the "object" extra. Tapping one asks
 * the payment service for its deductible and opens PagosDeducibleDetallesPago, with the result
 * serialized into the same extra name. A loading dialog covers the request and is dismissed on
 * success and on both failure paths before an alert is shown. Service errors show their own
 * message, other exceptions show a generic one, and both are written to the console.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using Android.Widget;
using DormeVel.Rest.Modelo.PagoDeducible;
using DormeVel.Servicios;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using DormeVel.Rest.Modelo.PagoPoliza;
using DormeVel.Exceptions;
using Newtonsoft.Json;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DormeVel.Droid
{
    [Activity(Label = "",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class PagosDeducibleSiniestrosLista : AppCompatActivity
    {
        /// <summary>
        /// Root layout, emptied in OnDestroy.
        /// </summary>
        private LinearLayout mainP;        
        protected override void OnDestroy()
        {
            base.OnDestroy();            
            mainP.RemoveAllViews();
            System.GC.Collect();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Title is set before base.OnCreate; the toolbar installed below becomes the action
            // bar that shows it.
            Title = ResX.RecursosApp.Siniestro3;
            base.OnCreate(savedInstanceState);            
            SetContentView(Resource.Layout.PagosDeducibleSiniestrosLista);
            mainP = FindViewById<LinearLayout>(Resource.Id.MainLayout);
            Toolbar Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            Toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            string Object = Intent.GetStringExtra("object");
            // The click handler below captures this list, so e.Position indexes the same list the
            // adapter displays.
            List<DeducibleSiniestro> siniestros = JsonConvert.DeserializeObject<List<DeducibleSiniestro>>(Object);

            ListView ListViewSiniestros = FindViewById<ListView>(Resource.Id.DeducibleSiniestroLista);
            ListViewSiniestros.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                DeducibleSiniestro siniestro = siniestros[e.Position];
                deduciblePagar(siniestro);
            };

            DeduciblesSiniestroAdapter CustomAdapter = new DeduciblesSiniestroAdapter(this, siniestros);
            ListViewSiniestros.Adapter = CustomAdapter;

        }

        private async void deduciblePagar(DeducibleSiniestro siniestro)
        {
            var progress = new AlertLoading(this);
            progress.loading();
            try
            {
                // The query key is text joined as "04" + ejercicio + numero, so ejercicio "21" and
                // numero "000123" give "0421000123". The service is built with the app's personal
                // folder path.
                ConsultaDeducible datos = await ((IPolizaPago)new PolizaPago(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal))).ConsultaDeducible("04" + siniestro.ejercicio + siniestro.numero);

                var intent = new Intent(ApplicationContext, typeof(PagosDeducibleDetallesPago));
                intent.PutExtra("object", JsonConvert.SerializeObject(datos));
                // Dismissed before StartActivity so the dialog is closed before the next screen
                // opens.
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException re)
            {
                // ServiceException is caught first so its own message is shown; every other
                // exception gets the generic text.
                await progress.Dismiss();

                Alert alert = new Alert();
                alert.Aviso(re.Message, this).Show();
                System.Console.WriteLine("Error Servicio: " + re.Message);
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                Alert alert = new Alert();
                alert.Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeErrorObtenerDetalleDeducible), this).Show();
                System.Console.WriteLine("Error Generico: " + e.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow in the toolbar closes this list.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }
    }

}
