/*
 * Shows up to four stored policies in four fixed colored slots, each with an alias and a policy
 * number. A see-more button appears only when more than four policies are stored. consultas
 * reloads the list from local storage into the polizas field and refreshes the labels; it runs
 * when the view is created and again on every resume. accionBotones attaches the click handlers
 * once, and they read polizas at click time, so they follow the latest reload. A slot tap runs two
 * validations and then polizaDetalles, which fetches the deductible claims for that policy and
 * passes both as JSON to the next activity.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using System;
using AndroidX.Fragment.App;
using DormeVel.Modelo.Configuracion;
using DormeVel.Exceptions;

using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;
using DormeVel.Rest.Modelo.PagoDeducible;
using Newtonsoft.Json;
using System.Linq;

namespace DormeVel.Droid.Controllers
{
    public class PagosDeducible : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Count from the last load; used only to decide whether the see-more button is shown.
        /// </summary>
        private int nPolizas;
        private LinearLayout layoutButton, layoutSlider;
        private ImageButton ImgBtnRed, ImgBtnBlue, ImgBtnGray, ImgBtnGreen;
        private Button BtnVerMas;
        private TextView TextViewAliasRed, TextViewIncisoRed;
        private TextView TextViewAliasBlue, TextViewIncisoBlue;
        private TextView TextViewAliasGray, TextViewIncisoGray;
        private TextView TextViewAliasGreen, TextViewIncisoGreen;
        private View view;

        /// <summary>
        /// Starts empty, so slot handlers find no policy before the first load; each consultas call
        /// replaces it as a whole.
        /// </summary>
        private List<Poliza> polizas = new List<Poliza>();
        private Validaciones validaciones;
        private Intent intent;

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ((ViewGroup)layoutSlider).RemoveAllViews();
            // The next OnCreateView inflates a new layout in any case, since this fragment never
            // reuses its view.
            view = null;
            GC.Collect();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Loading runs before the handlers are attached; OnResume then loads again, so the
            // first display reads storage twice.
            consultas();
            accionBotones();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated on every call, unlike the home fragment, which reuses its view.
            view = inflater.Inflate(Resource.Layout.layoutPagosList, container, false);

            DisplayMetrics metrics = Resources.DisplayMetrics;

            layoutSlider = (LinearLayout)view.FindViewById(Resource.Id.layoutSlider);

            // The slider container is made exactly one screen tall, in pixels.
            layoutSlider.LayoutParameters.Height = metrics.HeightPixels;

            TextViewAliasRed = (TextView)view.FindViewById(Resource.Id.aliasLBR);
            TextViewIncisoRed = (TextView)view.FindViewById(Resource.Id.incisoLBR);
            TextViewAliasBlue = (TextView)view.FindViewById(Resource.Id.aliasLB);
            TextViewIncisoBlue = (TextView)view.FindViewById(Resource.Id.incisoLB);
            TextViewAliasGray = (TextView)view.FindViewById(Resource.Id.aliasLBL);
            TextViewIncisoGray = (TextView)view.FindViewById(Resource.Id.incisoLBL);
            TextViewAliasGreen = (TextView)view.FindViewById(Resource.Id.aliasLBLI);
            TextViewIncisoGreen = (TextView)view.FindViewById(Resource.Id.incisoLBLI);

            layoutButton = (LinearLayout)view.FindViewById(Resource.Id.layoutButtonMas);
            ImgBtnRed = (ImageButton)view.FindViewById(Resource.Id.btnPopLR);
            ImgBtnBlue = (ImageButton)view.FindViewById(Resource.Id.btnPopB);
            ImgBtnGray = (ImageButton)view.FindViewById(Resource.Id.btnPopBL);
            ImgBtnGreen = (ImageButton)view.FindViewById(Resource.Id.btnPopLBI);



            BtnVerMas = (Button)view.FindViewById(Resource.Id.btnVerMas);
            // The see-more label comes from localized resources; its container stays hidden until
            // consultas finds more than four policies.
            BtnVerMas.Text = ResX.RecursosApp.VerMas;


            layoutButton.Visibility = Android.Views.ViewStates.Gone;

            // Each of the four slots is 22% of the screen height, truncated by the cast: 1920 px
            // gives 422.4, stored as 422.
            int height = (int)(metrics.HeightPixels * 0.22);
            RelativeLayout slider1 = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutDLS1);
            RelativeLayout slider2 = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutDLS2);
            RelativeLayout slider3 = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutDLS3);
            RelativeLayout slider4 = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutDLS4);
            // Each params object is read, changed and assigned back, so the layout uses the new
            // height.
            ViewGroup.LayoutParams paramsSlider1 = slider1.LayoutParameters;
            paramsSlider1.Height = height;
            slider1.LayoutParameters = paramsSlider1;
            ViewGroup.LayoutParams paramsSlider2 = slider2.LayoutParameters;
            paramsSlider2.Height = height;
            slider2.LayoutParameters = paramsSlider2;
            ViewGroup.LayoutParams paramsSlider3 = slider3.LayoutParameters;
            paramsSlider3.Height = height;
            slider3.LayoutParameters = paramsSlider3;
            ViewGroup.LayoutParams paramsSlider4 = slider4.LayoutParameters;
            paramsSlider4.Height = height;
            slider4.LayoutParameters = paramsSlider4;
            // Three slots use colored image variants and the fourth uses the base image, all
            // decoded with the same size arguments.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnLayoutBListologon_red, 200, 100));
            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnLayoutBListologon_blue, 200, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnLayoutBListologon_gray, 200, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.btnLayoutBListologon, 200, 100));

            validaciones = new Validaciones(Activity);


            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            consultas();
            
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; each failure is caught here and shown
        /// as an alert after the loading dialog is dismissed.
        /// </summary>
        private async void polizaDetalles(Poliza poliza)
        {
            AlertLoading progress = new AlertLoading(Activity);
            progress.loading();

            try
            {
                List<DeducibleSiniestro> rDeducibles;
                // The service is given the application-data folder path from the environment.
                IPolizaPago polizaPago = new PolizaPago(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                // Deductibles are requested by the policy number and inciso of the tapped policy.
                rDeducibles = await polizaPago.ListaDeducible(poliza.Numero, poliza.Inciso);

                intent = new Intent(Activity, typeof(PagosDeducibleSiniestrosLista));
                // Both the claim list and the policy are passed as JSON strings under the keys
                // object and objectPoliza.
                intent.PutExtra("object", JsonConvert.SerializeObject(rDeducibles));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));

                // The dialog is dismissed before the next activity starts, on the success path as
                // on both error paths.
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                // A ServiceException shows its own message; any other exception shows the generic
                // claims-error text.
                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (System.Exception)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeErrorObtenerSiniestros), Activity).Show();
            }
        }

        private void consultas()
        {
            // Any exception ends the refresh silently: labels set before the failure keep their
            // new text and the rest keep the old text.
            try
            {
                IPolizaConf poliza = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));

                // The whole list is replaced, and the labels below reflect only its first four
                // entries.
                polizas = poliza.obtenerPolizas();

                nPolizas = polizas.Count;

                // Five or more policies show the button (5 gives Visible, 4 gives Gone); its
                // height of 230 and top padding of 50 are raw pixels.
                if (nPolizas > 4)
                {
                    layoutButton.Visibility = Android.Views.ViewStates.Visible;
                    layoutButton.LayoutParameters.Height = 230;
                    layoutButton.SetPadding(0, 50, 0, 0);
                }
                else
                {
                    layoutButton.Visibility = Android.Views.ViewStates.Gone;
                }

                // ElementAtOrDefault returns null past the end of the list, so slots without a
                // policy are cleared.
                if (polizas.ElementAtOrDefault(0) != null)
                {
                    TextViewAliasRed.Text = polizas.ElementAtOrDefault(0).Alias;
                    TextViewIncisoRed.Text = polizas.ElementAtOrDefault(0).Numero;
                }
                else
                {
                    TextViewAliasRed.Text = string.Empty;
                    TextViewIncisoRed.Text = string.Empty;
                }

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
            catch (System.Exception)
            {

            }
        }

        private void accionBotones()
        {
            ImgBtnRed.Click += (object sender, EventArgs e) =>
            {
                // validacionPoliza runs on every tap, even for an empty slot; validacionTelefono
                // runs only when a policy exists and the first check passed.
                bool telefono = validaciones.validacionPoliza();
                // The slot index matches the label index used in consultas, so the red button
                // opens the first policy.
                Poliza poliza = polizas.ElementAtOrDefault(0);
                if (poliza != null && telefono)
                {
                    bool telF = validaciones.validacionTelefono();
                    if (telF)
                    {
                        polizaDetalles(poliza);
                    }
                }
            };

            ImgBtnBlue.Click += (object sender, EventArgs e) =>
            {
                bool telefono = validaciones.validacionPoliza();
                Poliza poliza = polizas.ElementAtOrDefault(1);
                if (poliza != null && telefono)
                {
                    bool telF = validaciones.validacionTelefono();
                    if (telF)
                    {
                        polizaDetalles(poliza);
                    }
                }
            };

            ImgBtnGray.Click += (object sender, EventArgs e) =>
            {
                bool telefono = validaciones.validacionPoliza();
                Poliza poliza = polizas.ElementAtOrDefault(2);
                if (poliza != null && telefono)
                {
                    bool telF = validaciones.validacionTelefono();
                    if (telF)
                    {
                        polizaDetalles(poliza);
                    }
                }
            };

            ImgBtnGreen.Click += (object sender, EventArgs e) =>
            {
                bool telefono = validaciones.validacionPoliza();
                Poliza poliza = polizas.ElementAtOrDefault(3);
                // These are the same checks as in the other slots, written as an early return: an
                // empty fourth slot or a failed first validation ends the handler.
                if (poliza == null || telefono == false)
                {
                    return;
                }
                
                bool telF = validaciones.validacionTelefono();
                if (telF)
                {
                    polizaDetalles(poliza);
                }
            };

            BtnVerMas.Click += (object sender, EventArgs e) =>
            {
                // PolizaLista gets the action key pagoDeducible as its only extra; no language id
                // is passed.
                intent = new Intent(Activity, typeof(PolizaLista));
                intent.PutExtra("accion", "pagoDeducible");
                StartActivity(intent);
            };
        }
    }
}
