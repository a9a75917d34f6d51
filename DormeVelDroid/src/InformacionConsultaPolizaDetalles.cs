/*
 * Shows one policy's details and leads to its coverages, receipts, claim reports and payment.
 * OnCreate fills the text fields from the "objectDetalle" and "objectPoliza" JSON extras and keeps
 * the policy in plz. The three buttons, the pull-to-refresh and the payment menu item all use plz.
 * The coverage and receipt buttons fetch data and start their screens straight away. Reports and
 * payment await a service behind a loading dialog, then dismiss it before starting the next screen
 * or showing an alert. Pulling down reloads the details from the service into the same fields.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Widget;
using Newtonsoft.Json;
using DormeVel.DB.Entities;
using Android.Graphics;
using DormeVel.Rest.Modelo;
using DormeVel.Servicios;
using Android.Content;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Servicios.Informacion;
using DormeVel.Modelo.Configuracion;
using DormeVel.Exceptions;
using DormeVel.ResX;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConsultaPolizaDetalles : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Every navigation path shares this field, and each overwrites it with a new intent before
        /// starting the next activity.
        /// </summary>
        Intent intent;
        LinearLayout mainP;
        TextView InformacionConsultaTextAlias, InformacionConsultaTextPoliza, InformacionConsultaTextInciso, InformacionConsultaTextVigencia, InformacionConsultaTextFin, InformacionConsultaTextModelo;
        TextView InformacionConsultaTextPlacas, InformacionConsultaTextVIN, InformacionConsultaTextAsegurado;
        ScrollView scrollView;
        SwipeRefreshLayout refresher;
        TextView InformacionConsultaTextDescripcionVehiculo, InformacionConsultaTextFechaActualizacion;
        /// <summary>
        /// Set once in OnCreate and read by the button handlers, the refresh and irPagos, so all of
        /// them act on the policy this screen was opened with.
        /// </summary>
        Poliza plz;
        /// <summary>
        /// Created at the end of OnCreate; only irPagos uses it, to check the phone before a
        /// payment query.
        /// </summary>
        Validaciones validaciones;
        protected override void OnDestroy()//usamos esta funcion para optimizar codigo y que cuando se destruya esta actividad, es decir, que el usuario salga de esta actividad, se libere de la memoria por completo y el codigo recolector de datos pueda optimizar
        {
            base.OnDestroy();
            mainP.RemoveAllViews();
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.InformacionPolizas;
            base.OnCreate(savedInstanceState);

            // Both extras are JSON strings; reading them needs no views, so it may come before
            // SetContentView.
            var detallePoliza = this.Intent.GetStringExtra("objectDetalle");
            var polizaSeleccionada = this.Intent.GetStringExtra("objectPoliza");

            SetContentView(Resource.Layout.informacion_consulta_poliza_detalles);

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.InformacionConsultaToolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The target is the entity type DB.Entities.DetallePoliza, which is distinct from the
            // service class aliased as PolizaDetalle at the top of the file.
            var detalle = JsonConvert.DeserializeObject<DB.Entities.DetallePoliza>(detallePoliza);
            plz = JsonConvert.DeserializeObject<Poliza>(polizaSeleccionada);

            // A value of 1 marks the policy as renewed. The alert appends plz.Renovadapor to the
            // renewal message, and the details below are still filled in.
            if (plz.isRenovada == 1)
            {
                new Alert().Aviso(RecursosApp.RenovacionPolizaMsjPlz + " " + plz.Renovadapor, this).Show();
            }
 
            // These are kept in fields because polizaDetalles rewrites the same views after a
            // refresh.
            InformacionConsultaTextAlias = FindViewById<TextView>(Resource.Id.InformacionConsultaTextAlias);
            InformacionConsultaTextPoliza = FindViewById<TextView>(Resource.Id.InformacionConsultaTextPoliza);
            InformacionConsultaTextInciso = FindViewById<TextView>(Resource.Id.InformacionConsultaTextInciso);
            InformacionConsultaTextVigencia = FindViewById<TextView>(Resource.Id.InformacionConsultaTextVigencia);
            InformacionConsultaTextFin = FindViewById<TextView>(Resource.Id.InformacionConsultaTextFin);
            InformacionConsultaTextModelo = FindViewById<TextView>(Resource.Id.InformacionConsultaTextModelo);
            InformacionConsultaTextPlacas = FindViewById<TextView>(Resource.Id.InformacionConsultaTextPlacas);
            InformacionConsultaTextVIN = FindViewById<TextView>(Resource.Id.InformacionConsultaTextVIN);
            InformacionConsultaTextAsegurado = FindViewById<TextView>(Resource.Id.InformacionConsultaTextAsegurado);
            InformacionConsultaTextDescripcionVehiculo = FindViewById<TextView>(Resource.Id.InformacionConsultaTextDescripcionVehiculo);
            InformacionConsultaTextFechaActualizacion = FindViewById<TextView>(Resource.Id.InformacionConsultaTextFechaActualizacion);

            // The alias comes from the policy and every other value from the detail entity. A
            // later refresh leaves the alias untouched.
            InformacionConsultaTextAlias.Text = plz.Alias;
            InformacionConsultaTextPoliza.Text = detalle.Poliza;
            InformacionConsultaTextInciso.Text = detalle.Inciso;
            InformacionConsultaTextVigencia.Text = detalle.FechaContrato;
            InformacionConsultaTextFin.Text = detalle.FechaExpiracion;
            InformacionConsultaTextModelo.Text = detalle.Modelo;
            InformacionConsultaTextPlacas.Text = detalle.Placas;
            InformacionConsultaTextVIN.Text = detalle.VIN;
            InformacionConsultaTextAsegurado.Text = detalle.NombreAsegurado;
            InformacionConsultaTextDescripcionVehiculo.Text = detalle.DescripcionVehiculo;
            InformacionConsultaTextFechaActualizacion.Text = detalle.FechaActualizacion;

            // The caption labels are set at runtime from RecursosApp, so their text comes from the
            // app's string resources rather than the layout.
            FindViewById<TextView>(Resource.Id.textViewApodo).Text = RecursosApp.Alias;
            FindViewById<TextView>(Resource.Id.textViewPoliza).Text = RecursosApp.Poliza;
            FindViewById<TextView>(Resource.Id.textViewActualizacion).Text = RecursosApp.Actualizacion;
            FindViewById<TextView>(Resource.Id.textViewInciso).Text = RecursosApp.Inciso;
            FindViewById<TextView>(Resource.Id.textViewInicioVigencia).Text = RecursosApp.InicioVigencia;
            FindViewById<TextView>(Resource.Id.textViewFinVigencia).Text = RecursosApp.FinVigencia;
            FindViewById<TextView>(Resource.Id.textViewAsegurado).Text = RecursosApp.Asegurado;
            FindViewById<TextView>(Resource.Id.textViewDescripcionVehiculo).Text = RecursosApp.DescripcionVehiculo;
            FindViewById<TextView>(Resource.Id.textViewModelo).Text = RecursosApp.Modelo;
            FindViewById<TextView>(Resource.Id.textViewPlacas).Text = RecursosApp.Placas;


            Button btnCoberturas = FindViewById<Button>(Resource.Id.tarjetaCoberturasBtn);
            Button btnRecibos = FindViewById<Button>(Resource.Id.tarjetaRecibosBtn);
            Button btnReportes = FindViewById<Button>(Resource.Id.tarjetaReportesBtn);

            btnCoberturas.Text = RecursosApp.Coberturas2;
            btnRecibos.Text = RecursosApp.Recibos;
            btnReportes.Text = RecursosApp.Reportes;

            // Each button passes the captured plz and a fixed action string. accionBtn matches
            // these exact strings, so the two must stay in sync.
            btnCoberturas.Click += delegate {
                accionBtn(plz, "coberturas");

            };

            btnRecibos.Click += delegate {
                accionBtn(plz, "recibos");
            };

            btnReportes.Click += delegate {

                accionBtn(plz, "reportes");

            };

            scrollView = FindViewById<ScrollView>(Resource.Id.informacionConsultaScrollView);

            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.detallePolizaRefresher);
            // The scroll view is hidden while refreshing. The reload makes it visible again
            // whether it succeeds or fails.
            refresher.Refresh += delegate
            {
                scrollView.Visibility = Android.Views.ViewStates.Invisible;
                refresher.Refreshing = true;
                // polizaDetalles is async void, so this handler returns at its first await and the
                // spinner keeps running until the reload finishes.
                polizaDetalles(plz);
            };

            // Created last; irPagos needs it and runs only from the options menu.
            validaciones = new Validaciones(this);

        }

        /// <summary>
        /// Picks the target screen for the given action and passes it the fetched data plus the
        /// policy, both as JSON extras. Any action string other than the three compared here
        /// creates the service and does nothing more.
        /// </summary>
        private async void accionBtn(Poliza plz, String accion)
        {
            // The service is built on the MyDocuments folder path, as are the other service calls
            // in this file.
            var servicio = new DormeVel.Servicios.Informacion.PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
            if (accion == "coberturas")
            {

                // The coverage and receipt paths run without a loading dialog, and the value
                // returned by the service is serialized as is for the next screen.
                var coberturas = servicio.obtenerCoberturas(plz.Numero, plz.Inciso);

                intent = new Intent(this, typeof(InformacionConsultaPolizaCoberturas));
                intent.PutExtra("objectCoberturas", JsonConvert.SerializeObject(coberturas));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                StartActivity(intent);
            }
            else if (accion == "recibos")
            {
                var detalles = servicio.obtenerRecibos(plz.Numero, plz.Inciso);

                intent = new Intent(this, typeof(InformacionConsultaPolizaRecibos));
                intent.PutExtra("objectRecibos", JsonConvert.SerializeObject(detalles));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                StartActivity(intent);
            }
            else if (accion == "reportes")
            {
                // This is the one path in the method that awaits the service, so it shows a
                // loading dialog while it waits.
                AlertLoading progress = new AlertLoading(this);
                try
                {
                    progress.loading();
                    var resultado = await servicio.consultaSiniestros(plz.Numero, plz.Inciso);

                    intent = new Intent(this, typeof(InformacionConsultaPolizaReportes));
                    intent.PutExtra("objectReportes", JsonConvert.SerializeObject(resultado));
                    intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                    // The dialog is dismissed before the new activity starts, and each catch
                    // dismisses it too, so every path through this block calls Dismiss.
                    await progress.Dismiss();
                    StartActivity(intent);
                }
                catch (ServiceException se)
                {
                    await progress.Dismiss();
                    new Alert().Aviso(se.Message, this).Show();
                    Console.WriteLine("Error Service: " + se.Message);
                }
                catch (Exception e)
                {
                    await progress.Dismiss();
                    new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarReportes), this).Show();
                    Console.WriteLine("Error Generico: " + e.Message);
                }
            }
        }



        /// <summary>
        /// Reloads the policy details from the service and rewrites the text fields that OnCreate
        /// filled, except the alias. Being async void, it cannot be awaited; the refresh callback
        /// only starts it.
        /// </summary>
        private async void polizaDetalles(Poliza poliza)
        {
            try
            {
               // Only poliza.Numero and poliza.Inciso are sent. The result type comes from the
               // service, not from the entity deserialized in OnCreate.
               var res = await new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)).refreshPolizaDetalle(poliza.Numero, poliza.Inciso);
                
                InformacionConsultaTextPoliza.Text = res.Poliza;
                InformacionConsultaTextInciso.Text = res.Inciso;
                InformacionConsultaTextVigencia.Text = res.FechaContrato;
                InformacionConsultaTextFin.Text = res.FechaExpiracion;
                InformacionConsultaTextModelo.Text = res.Modelo;
                // After a refresh the vehicle description is built from the brand and year.
                InformacionConsultaTextDescripcionVehiculo.Text = res.Marca + res.Anio;
                InformacionConsultaTextPlacas.Text = res.Placas;
                InformacionConsultaTextVIN.Text = res.VIN;
                InformacionConsultaTextAsegurado.Text = res.NombreAsegurado;
                InformacionConsultaTextFechaActualizacion.Text = res.FechaActualizacion;

                // Reached only once all fields are set. A failure part-way leaves the fields
                // already written updated and jumps to a catch.
                refresher.Refreshing = false;
                scrollView.Visibility = Android.Views.ViewStates.Visible;
            }

            catch (ServiceException se)
            {
                // A service error shows its own message, and the values already on screen stay.
                new Alert().Aviso(se.Message, this).Show();
                refresher.Refreshing = false;
                scrollView.Visibility = Android.Views.ViewStates.Visible;
            }
            catch (Exception)
            {
                // Any other failure gets the generic detail message.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarDetallePoliza), this).Show();
                refresher.Refreshing = false;
                scrollView.Visibility = Android.Views.ViewStates.Visible;
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                // This item comes from menu_consulta_poliza_informacion and is made visible in
                // OnCreateOptionsMenu.
                case Resource.Id.toolbarPagos:
                    irPagos();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// Opens the payment screen for plz. If validaciones rejects the phone, it returns before
        /// any dialog or request. Otherwise it awaits consultaPago behind a loading dialog and
        /// passes the result under the extra "object", with the policy under "objectPoliza".
        /// </summary>
        private async void irPagos()
        {
            if (!validaciones.validacionTelefono())
            {
                return;
            }
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            // Every path inside this block dismisses the dialog before starting the screen or
            // showing an alert.
            try
            {
                var data = await new PolizaPago(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)).consultaPago(plz.Numero, plz.Inciso);
                intent = new Intent(this, typeof(PagosPolizasDatosPoliza));
                intent.PutExtra("object", JsonConvert.SerializeObject(data));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(plz));
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
            }
            catch (Exception)
            {
                await progress.Dismiss();
                // Uses the same generic detail message as the refresh.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeConsultarDetallePoliza), this).Show();
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The menu is inflated first so that FindItem below can find toolbarPagos.
            MenuInflater.Inflate(Resource.Menu.menu_consulta_poliza_informacion, menu);
            if (menu != null)
            {
                // Forces the payment item visible, whatever its visibility in the menu resource.
                menu.FindItem(Resource.Id.toolbarPagos).SetVisible(true);
            }
            return base.OnCreateOptionsMenu(menu);
        }
    }


    
}
