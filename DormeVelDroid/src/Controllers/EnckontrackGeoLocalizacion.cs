/*
 * Shows up to four stored policies in four fixed coloured slots. For a tapped slot it looks up
 * that policy's location and opens a detail screen. consultas reloads the policy list from local
 * storage into the shared polizas field and rewrites the slot texts. It runs after the view is
 * created, on every resume and when the page becomes visible. The click handlers read polizas at
 * tap time, so a tap always uses the last reload. A tapped policy goes through validation, an
 * awaited service call and JSON serialization into intent extras before the detail activity
 * starts. A "see more" row opens the full policy list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo.Telvanex;
using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;

namespace DormeVel.Droid.Controllers
{
    public class EnckontrackGeoLocalizacion : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Count from the last consultas call; it is used only to decide whether the "see more" row
        /// is shown.
        /// </summary>
        private int nPolizas;

        // Buttons
        private LinearLayout layoutButton;
        private ImageButton ImgBtnRed, ImgBtnBlue, ImgBtnGray, ImgBtnGreen;

        // Elementos UI
        private TextView TextViewAliasRed, TextViewIncisoRed, TextViewVencimientoRed;

        private TextView TextViewAliasBlue, TextViewIncisoBlue, TextViewVencimientoBlue;

        private TextView TextViewAliasGray, TextViewIncisoGray, TextViewVencimientoGray;

        private TextView TextViewAliasGreen, TextViewIncisoGreen, TextViewVencimientoGreen;
        private Button BtnVerMas;

        /// <summary>
        /// Stretched to the full display height in OnCreateView and emptied of children in
        /// OnDestroyView.
        /// </summary>
        private LinearLayout rootContentView;
        /// <summary>
        /// Cached inflated layout, reused by OnCreateView until OnDestroyView sets it back to null.
        /// </summary>
        private View view;

        // Variables globales
        private List<Poliza> polizas;

        /// <summary>
        /// Created in OnCreateView with the hosting activity; the click handlers need it to exist
        /// before any tap.
        /// </summary>
        private Validaciones validaciones;

        /// <summary>
        /// Shared by both navigation paths and overwritten before each StartActivity.
        /// </summary>
        private Intent intent;

        public override void OnDestroyView()
        {
            // Clearing the root's children and nulling the cached view makes the next OnCreateView
            // inflate a fresh layout instead of reusing detached views.
            base.OnDestroyView();
            ((ViewGroup)rootContentView).RemoveAllViews();
            view = null;
            GC.Collect();
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            // Both flags must be true to reload; the bitwise & on bools gives the same result as
            // && but always evaluates both sides.
            if (menuVisible & this.UserVisibleHint)
            {
                try
                {
                    // If this runs before OnCreateView has bound the widgets, or the reload
                    // throws, the exception is caught below and the slots keep their previous
                    // texts.
                    consultas();
                }
                catch (Exception e)
                {
                }
            }
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                // The assigned value is ignored and true is stored, so after any assignment the
                // getter reports true and never blocks the reload in SetMenuVisibility.
                base.UserVisibleHint = true;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate only once per view lifetime; later calls rebind the fields against the same
            // cached tree.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.vista_telvanex_lista_polizas, container, false);
            }

            var dimensionDevice = Resources.DisplayMetrics;

            rootContentView = (LinearLayout)view.FindViewById(Resource.Id.root_content_telvanex_listapoliza);

            // Height is in raw pixels taken from the display metrics, not a layout-resource value.
            rootContentView.LayoutParameters.Height = dimensionDevice.HeightPixels;

            view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Gone;

            TextViewAliasRed = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_red);
            TextViewIncisoRed = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_red);
            TextViewVencimientoRed = (TextView)view.FindViewById(Resource.Id.vencimiento_poliza_telvanex_lista_red);

            TextViewAliasBlue = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_blue);
            TextViewIncisoBlue = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_blue);
            TextViewVencimientoBlue = (TextView)view.FindViewById(Resource.Id.vencimiento_poliza_telvanex_lista_blue);

            TextViewAliasGray = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_gray);
            TextViewIncisoGray = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_gray);
            TextViewVencimientoGray = (TextView)view.FindViewById(Resource.Id.vencimiento_poliza_telvanex_lista_gray);

            TextViewAliasGreen = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_green);
            TextViewIncisoGreen = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_green);
            TextViewVencimientoGreen = (TextView)view.FindViewById(Resource.Id.vencimiento_poliza_telvanex_lista_green);

            layoutButton = (LinearLayout)view.FindViewById(Resource.Id.layout_data_ncontrack_poliza);

            ImgBtnRed = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_red);
            ImgBtnBlue = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_blue);
            ImgBtnGray = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_gray);
            ImgBtnGreen = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_green);

            BtnVerMas = (Button)view.FindViewById(Resource.Id.BtnVermas);
            BtnVerMas.Text = RecursosApp.VerMas;

            // Hidden by default; consultas makes it visible only when more than four policies are
            // stored.
            layoutButton.Visibility = ViewStates.Gone;

            // Each slot is 22% of the screen height, truncated by the int cast; for example, 1920
            // px gives 422.4, which becomes 422.
            var z = (int)(dimensionDevice.HeightPixels * 0.22);

            var lys1 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_red);
            var lys2 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_blue);
            var lys3 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_gray);
            var lys4 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_green);

            var lp = lys1.LayoutParameters;
            lp.Height = z;
            lys1.LayoutParameters = lp;

            var lp1 = lys2.LayoutParameters;
            lp1.Height = z;
            lys2.LayoutParameters = lp1;

            var lp2 = lys3.LayoutParameters;
            lp2.Height = z;
            lys3.LayoutParameters = lp2;

            var lp3 = lys4.LayoutParameters;
            lp3.Height = z;
            lys4.LayoutParameters = lp3;

            // Bitmaps are decoded through ResizeImage with a requested size of 250 by 100, rather
            // than loaded at full resource size.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_geolocalizacion_red, 250, 100));
            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_geolocalizacion_blue, 250, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_geolocalizacion_red, 250, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_geolocalizacion_blue, 250, 100));

            validaciones = new Validaciones(Activity);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // consultas fills polizas before accionBotones attaches handlers, although the
            // handlers only read the list when tapped.
            consultas();
            accionBotones();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reloading on resume lets policies changed while another activity was in front appear
            // in the slots.
            consultas();
        }

        /// <summary>
        /// Reads the stored policies and fills the four slots in list order: index 0 red, 1 blue, 2
        /// gray, 3 green. Slots with no policy have their texts cleared.
        /// </summary>
        private void consultas()
        {
            // Policies are read from the app's Personal folder path on each call; no cached copy
            // is kept between calls.
            IPolizaConf polizaConf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

            polizas = polizaConf.obtenerPolizas();
            nPolizas = polizas.Count;

            // The "see more" row appears only with five or more policies and is hidden again
            // if the count later drops.
            if (nPolizas > 4)
            {
                layoutButton.Visibility = ViewStates.Visible;
                // The fixed 230 px height and 50 px top padding are raw pixels, so their physical
                // size varies with screen density.
                layoutButton.LayoutParameters.Height = 230;
                layoutButton.SetPadding(0, 50, 0, 0);
            }
            else
            {
                layoutButton.Visibility = ViewStates.Gone;
            }

            // ElementAtOrDefault returns null past the end, so with two policies the gray and
            // green slots take the clearing branch.
            if (polizas.ElementAtOrDefault(0) != null)
            {
                TextViewAliasRed.Text = polizas.ElementAtOrDefault(0).Alias;
                TextViewIncisoRed.Text = polizas.ElementAtOrDefault(0).Numero;

                if (!string.IsNullOrEmpty(polizas.ElementAtOrDefault(0).FechaVencimiento))
                {
                    TextViewVencimientoRed.Text = RecursosApp.RenovacionPolizasFechaVence + " " + polizas.ElementAtOrDefault(0).FechaVencimiento;
                }
            }
            else
            {
                TextViewAliasRed.Text = string.Empty;
                TextViewIncisoRed.Text = string.Empty;
                TextViewVencimientoRed.Text = string.Empty;
            }

            if (polizas.ElementAtOrDefault(1) != null)
            {
                TextViewAliasBlue.Text = polizas.ElementAtOrDefault(1).Alias;
                TextViewIncisoBlue.Text = polizas.ElementAtOrDefault(1).Numero;
                // The raw date is written first and then replaced with the prefixed label when it
                // is non-empty, so an empty date leaves this text empty or null.
                TextViewVencimientoBlue.Text = polizas.ElementAtOrDefault(1).FechaVencimiento;

                if (!string.IsNullOrEmpty(polizas.ElementAtOrDefault(1).FechaVencimiento))
                {
                    TextViewVencimientoBlue.Text = RecursosApp.RenovacionPolizasFechaVence + " " + polizas.ElementAtOrDefault(1).FechaVencimiento;
                }
            }
            else
            {
                TextViewAliasBlue.Text = string.Empty;
                TextViewIncisoBlue.Text = string.Empty;
                TextViewVencimientoBlue.Text = string.Empty;
            }

            if (polizas.ElementAtOrDefault(2) != null)
            {
                TextViewAliasGray.Text = polizas.ElementAtOrDefault(2).Alias;
                TextViewIncisoGray.Text = polizas.ElementAtOrDefault(2).Numero;
                TextViewVencimientoGray.Text = polizas.ElementAtOrDefault(2).FechaVencimiento;

                if (!string.IsNullOrEmpty(polizas.ElementAtOrDefault(2).FechaVencimiento))
                {
                    TextViewVencimientoGray.Text = RecursosApp.RenovacionPolizasFechaVence + " " + polizas.ElementAtOrDefault(2).FechaVencimiento;
                }
            }
            else
            {
                TextViewAliasGray.Text = string.Empty;
                TextViewIncisoGray.Text = string.Empty;
                TextViewVencimientoGray.Text = string.Empty;
            }

            if (polizas.ElementAtOrDefault(3) != null)
            {
                TextViewAliasGreen.Text = polizas.ElementAtOrDefault(3).Alias;
                TextViewIncisoGreen.Text = polizas.ElementAtOrDefault(3).Numero;
                TextViewVencimientoGreen.Text = polizas.ElementAtOrDefault(3).FechaVencimiento;

                if (!string.IsNullOrEmpty(polizas.ElementAtOrDefault(3).FechaVencimiento))
                {
                    TextViewVencimientoGreen.Text = RecursosApp.RenovacionPolizasFechaVence + " " + polizas.ElementAtOrDefault(3).FechaVencimiento;
                }
            }
            else
            {
                TextViewAliasGreen.Text = string.Empty;
                TextViewIncisoGreen.Text = string.Empty;
                TextViewVencimientoGreen.Text = string.Empty;
            }
        }

        /// <summary>
        /// Each call subscribes new lambdas, so these handlers add to any already attached to the
        /// same buttons.
        /// </summary>
        private void accionBotones()
        {
            ImgBtnRed.Click += (b, e) =>
            {
                // Validation runs on every tap, even for an empty slot, but its result is checked
                // only when the slot holds a policy.
                var banderaValidacion = validaciones.validacionPoliza();

                var poliza = polizas.ElementAtOrDefault(0);

                // A tap on an empty slot does nothing, and a failed validation also returns
                // without starting the lookup.
                if (poliza != null)
                {
                    if (!banderaValidacion)
                    {
                        return;
                    }
                    telvanexGeolocalizacion(poliza);
                }
            };

            ImgBtnBlue.Click += (b, e) =>
            {
                var banderaValidacion = validaciones.validacionPoliza();

                var poliza = polizas.ElementAtOrDefault(1);

                if (poliza != null)
                {
                    if (!banderaValidacion)
                    {
                        return;
                    }
                    telvanexGeolocalizacion(poliza);
                }
            };

            ImgBtnGray.Click += (b, e) =>
            {
                var banderaValidacion = validaciones.validacionPoliza();

                var poliza = polizas.ElementAtOrDefault(2);

                if (poliza != null)
                {
                    if (!banderaValidacion)
                    {
                        return;
                    }
                    telvanexGeolocalizacion(poliza);
                }
            };

            ImgBtnGreen.Click += (b, e) =>
            {
                var banderaValidacion = validaciones.validacionPoliza();

                var poliza = polizas.ElementAtOrDefault(3);

                if (poliza != null)
                {
                    if (!banderaValidacion)
                    {
                        return;
                    }
                    telvanexGeolocalizacion(poliza);
                }
            };

            BtnVerMas.Click += (sender, e) =>
            {
                intent = new Intent(Activity, typeof(PolizaLista));
                // The "accion" extra set to "geo" is the only data passed to the list activity; it
                // carries no policy.
                intent.PutExtra("accion", "geo");
                StartActivity(intent);
            };
        }

        /// <summary>
        /// The method is async void, so the click handler does not await it; every failure is
        /// caught inside and shown as an alert.
        /// </summary>
        private async void telvanexGeolocalizacion(Poliza poliza)
        {
            AlertLoading progress = new AlertLoading(Activity);
            // The loading indicator is shown before the request and dismissed on the success path
            // and on both failure paths.
            progress.loading();
            try
            {
                var telvanex = new Servicios.Telvanex(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                // The lookup is keyed by the policy's Numero and Inciso, not by its alias or list
                // position.
                var geolocalizacion = await telvanex.consultaGeolocalizacion(poliza.Numero, poliza.Inciso);
                intent = new Intent(Activity, typeof(EnckontrackGeoLocalizacionDetalle));
                // Both extras are JSON strings, so the detail activity must deserialize them back
                // into the geolocation result and the Poliza.
                intent.PutExtra("objectEnckontrack", JsonConvert.SerializeObject(geolocalizacion));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                // Dismissal is awaited before navigation so the indicator is closed before the
                // detail activity starts.
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                // Service errors show their own message text.
                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                // Any other failure shows the generic no-location message built by
                // ConfApp.MSJ_GENERICO.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoUbicacion), Activity).Show();
            }
        }
    }
}
