/*
 * Shows up to four stored policies as tappable slots and, for the tapped one, queries its speed
 * alarms and opens the alarm list screen with the result. OnViewCreated, OnResume and
 * SetMenuVisibility all call consultas, which re-reads the policies from storage into the shared
 * polizas list and rewrites the slot texts. The click handlers that accionBotones wires once per
 * view read that list by index at tap time. A tap runs validacionPoliza, then telvanexAlarma,
 * which shows a loading dialog, awaits the service and passes the result and the policy on as JSON
 * extras. With more than four policies, a "see more" button appears that opens the full policy
 * list in alarm mode.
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
    /// <summary>
    /// Fragment with the same four-slot layout as the geolocation screen, but each tap fetches the
    /// speed alarms for the policy's vehicle and opens the alarm list.
    /// </summary>
    public class EnckontrackAlarma : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Count from the last read in consultas; it is used only there, to decide whether the "see
        /// more" row is shown.
        /// </summary>
        private int nPolizas;

        // Buttons
        private LinearLayout layoutButton;
        private ImageButton ImgBtnRed, ImgBtnBlue, ImgBtnGray, ImgBtnGreen;

        // Elementos UI
        private TextView TextViewAliasRed, TextViewIncisoRed;

        private TextView TextViewAliasBlue, TextViewIncisoBlue;

        private TextView TextViewAliasGray, TextViewIncisoGray;

        private TextView TextViewAliasGreen, TextViewIncisoGreen;
        private Button BtnVerMas;

        private LinearLayout rootContentView;
        /// <summary>
        /// Cached inflated layout. OnCreateView reuses it while it is non-null, and OnDestroyView
        /// nulls it so the next creation inflates fresh views.
        /// </summary>
        private View view;

        // Variables globales
        private List<Poliza> polizas;

        private Intent intent;
        /// <summary>
        /// The click handlers call this before any request is sent.
        /// </summary>
        private Validaciones validaciones;

        /// <summary>
        /// Clears the root's children and drops the cached view, so the next OnCreateView inflates
        /// and rebinds every field instead of reusing the old views. GC.Collect then forces a full
        /// collection. OnCreateView must have run first, since rootContentView is dereferenced
        /// here.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((ViewGroup)rootContentView).RemoveAllViews();
            view = null;
            GC.Collect();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                // Shares the geolocation screen's layout and view ids; only the button images and
                // the action differ.
                view = inflater.Inflate(Resource.Layout.vista_telvanex_lista_polizas, container, false);
            }

            // Screen metrics in pixels; both the root height and the four slot heights below are
            // derived from HeightPixels.
            var dimensionDevice = Resources.DisplayMetrics;

            rootContentView = (LinearLayout)view.FindViewById(Resource.Id.root_content_telvanex_listapoliza);

            rootContentView.LayoutParameters.Height = dimensionDevice.HeightPixels;

            TextViewAliasRed = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_red);
            TextViewIncisoRed = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_red);

            TextViewAliasBlue = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_blue);
            TextViewIncisoBlue = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_blue);

            TextViewAliasGray = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_gray);
            TextViewIncisoGray = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_gray);

            TextViewAliasGreen = (TextView)view.FindViewById(Resource.Id.alias_poliza_telvanex_lista_green);
            TextViewIncisoGreen = (TextView)view.FindViewById(Resource.Id.icnso_poliza_telvanex_lista_green);

            layoutButton = (LinearLayout)view.FindViewById(Resource.Id.layout_data_ncontrack_poliza);

            ImgBtnRed = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_red);
            ImgBtnBlue = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_blue);
            ImgBtnGray = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_gray);
            ImgBtnGreen = (ImageButton)view.FindViewById(Resource.Id.img_btn_telvanexalarma_green);

            BtnVerMas = (Button)view.FindViewById(Resource.Id.BtnVermas);
            BtnVerMas.Text = RecursosApp.VerMas;

            // Starts hidden; consultas shows it only when more than four policies are stored.
            layoutButton.Visibility = ViewStates.Gone;

            // Each slot container is 22% of the screen height, so the four take 88% together. On a
            // 2400 px screen, (int)(2400 * 0.22) = 528 px, and the cast drops any fraction.
            var z = (int)(dimensionDevice.HeightPixels * 0.22);

            var lys1 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_red);
            var lys2 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_blue);
            var lys3 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_gray);
            var lys4 = (RelativeLayout)view.FindViewById(Resource.Id.relative_img_btn_telvanexalarma_green);

            // The params are read, changed and assigned back, so each container is laid out again
            // with the new height. The same three steps repeat for all four containers.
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


            // Unlike the geolocation screen, each slot has its own colored alarm image, decoded at
            // 200x100 instead of 250x100.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_alarmas_red, 200, 100));
            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_alarmas_blue, 200, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_alarmas_gray, 200, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btn_telvanex_alarmas_green, 200, 100));
            // Needs Activity, and must exist before accionBotones wires the handlers that use it;
            // OnViewCreated runs after this method returns.
            validaciones = new Validaciones(Activity);
            return view;
        }


        /// <summary>
        /// Fire-and-forget like the geolocation handler: every path dismisses the loading dialog
        /// before showing an alert or starting the alarm list.
        /// </summary>
        private async void telvanexAlarma(Poliza poliza)
        {
            // The dialog is shown before the try, so if the service call or the serialization
            // throws, a catch branch still dismisses it.
            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                // The service gets the app's personal folder path, the same path PolizaConf reads
                // the policies from.
                var telvanex = new Servicios.Telvanex(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                // Queries the alarms by policy number and inciso. Despite the variable name, the
                // result comes from consultaAlarmaVelocidad.
                var geolocalizacion = await telvanex.consultaAlarmaVelocidad(poliza.Numero, poliza.Inciso);
                // A local intent shadows the field here, so the field keeps only the last intent
                // built for "see more".
                Intent intent = new Intent(Activity, typeof(EnckontrackAlarmaLista));
                // Both objects travel as JSON strings under the keys objectEnckontrack and
                // objectPoliza, so any screen reading them must use these same keys.
                intent.PutExtra("objectEnckontrack", JsonConvert.SerializeObject(geolocalizacion));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                // Awaited so the dialog is gone before the alarm list starts.
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                // The ServiceException catch must stay before the Exception catch, or the compiler
                // rejects the narrower clause. Its message is shown as the service gave it.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception e)
            {
                await progress.Dismiss();
                // Errors that are not ServiceException fall back to the generic "alarms could not
                // be queried" message.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoConsultaAlarmas), Activity).Show();
            }
        }

        /// <summary>
        /// Reloads the slots whenever the fragment's menu is made visible, in addition to the loads
        /// from OnViewCreated and OnResume, so one page may read storage several times in a row.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            if (menuVisible & this.UserVisibleHint)
            {
                try
                {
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
                // Always stores true, so the visibility check below reduces to menuVisible.
                base.UserVisibleHint = true;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            consultas();
            accionBotones();
        }

        public override void OnResume()
        {
            base.OnResume();

            consultas();
        }

        /// <summary>
        /// The whole reload is wrapped in a try, so a storage failure or views that are not yet
        /// bound leave the slots unchanged instead of crashing. This screen shows only alias and
        /// number, with no expiry date.
        /// </summary>
        private void consultas()
        {
            try
            {
                // Storage is read on every call, so policies added or removed elsewhere appear on
                // the next reload.
                IPolizaConf polizaConf = new PolizaConf(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                // polizas is assigned before any view is touched. A call made before the views are
                // bound still refreshes the list the click handlers read, and only the UI updates
                // are lost to the catch.
                polizas = polizaConf.obtenerPolizas();
                nPolizas = polizas.Count;

                // The "see more" row appears only with more than four policies.
                if (nPolizas > 4)
                {
                    layoutButton.Visibility = ViewStates.Visible;
                    // Height 230 and top padding 50 are raw pixels and are applied again on every
                    // reload with more than four policies.
                    layoutButton.LayoutParameters.Height = 230;
                    layoutButton.SetPadding(0, 50, 0, 0);
                }
                else
                {
                    layoutButton.Visibility = ViewStates.Gone;
                }

                // ElementAtOrDefault returns null past the end of the list. With two policies, red
                // and blue are filled and gray and green are cleared; with five, the fifth is
                // reachable only through "see more".
                if (polizas.ElementAtOrDefault(0) != null)
                {
                    TextViewAliasRed.Text = polizas.ElementAtOrDefault(0).Alias;
                    // The text views named Inciso show the policy Numero; the inciso itself is
                    // only sent with the alarm query.
                    TextViewIncisoRed.Text = polizas.ElementAtOrDefault(0).Numero;
                }
                else
                {
                    TextViewAliasRed.Text = string.Empty;
                    TextViewIncisoRed.Text = string.Empty;
                }

                // Same fill-or-clear rule as the red slot, applied to list index 1.
                if (polizas.ElementAtOrDefault(1) != null)
                {
                    TextViewAliasBlue.Text = polizas.ElementAtOrDefault(1).Alias;
                    TextViewIncisoBlue.Text = polizas.ElementAtOrDefault(1).Numero;
                }
                else
                {
                    TextViewAliasBlue.Text = string.Empty;
                    TextViewIncisoBlue.Text = string.Empty;
                }

                // Same rule for list index 2.
                if (polizas.ElementAtOrDefault(2) != null)
                {
                    TextViewAliasGray.Text = polizas.ElementAtOrDefault(2).Alias;
                    TextViewIncisoGray.Text = polizas.ElementAtOrDefault(2).Numero;
                }
                else
                {
                    TextViewAliasGray.Text = string.Empty;
                    TextViewIncisoGray.Text = string.Empty;
                }

                // Same rule for list index 3, the last slot shown on this screen.
                if (polizas.ElementAtOrDefault(3) != null)
                {
                    TextViewAliasGreen.Text = polizas.ElementAtOrDefault(3).Alias;
                    TextViewIncisoGreen.Text = polizas.ElementAtOrDefault(3).Numero;
                }
                else
                {
                    TextViewAliasGreen.Text = string.Empty;
                    TextViewIncisoGreen.Text = string.Empty;
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Wires the four slot buttons and "see more". It runs from OnViewCreated, and each handler
        /// looks up its slot in polizas only when tapped, so it follows the latest reload.
        /// </summary>
        private void accionBotones()
        {
            ImgBtnRed.Click += (b, e) =>
            {
                // The validation result is only used when this slot holds a policy; an empty slot
                // ignores the tap.
                var banderaValidacion = validaciones.validacionPoliza();

                var poliza = polizas.ElementAtOrDefault(0);

                if (poliza != null)
                {
                    if (!banderaValidacion)
                    {
                        return;
                    }
                    telvanexAlarma(poliza);
                }
            };

            // Same flow as the red slot, using list index 1.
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
                    telvanexAlarma(poliza);
                }
            };

            // Same flow, using list index 2.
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
                    telvanexAlarma(poliza);
                }
            };

            // Same flow, using list index 3.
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
                    telvanexAlarma(poliza);
                }
            };

            BtnVerMas.Click += (sender, e) =>
            {
                // Each tap builds a new intent and replaces the one held in the field.
                intent = new Intent(Activity, typeof(PolizaLista));
                // "alarma" tells the shared list screen to open the alarm flow for the chosen
                // policy.
                intent.PutExtra("accion", "alarma");
                StartActivity(intent);
            };
        }
    }
}
