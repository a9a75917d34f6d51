/*
 * Shows up to four of the user's stored policies in four fixed slots (red, blue, gray and green)
 * and lets the user open the movement history of a slot's policy. OnCreateView inflates the layout
 * and finds its widgets. consultas reloads the policies from local storage into those widgets, and
 * it runs on view creation, on every resume and when the menu becomes visible. accionBotones wires
 * each slot's button to telvanexDeteccion, which fetches the movements and passes them as JSON to
 * a detail activity. A "see more" button appears only when more than four policies exist and opens
 * the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using DormeVel.Droid.Controllers;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;
using DormeVel.Rest.Modelo.Telvanex;
using DormeVel.ResX;

using Location = Android.Locations.Location;

namespace DormeVel.Droid.Controllers
{
    public class EnckontrackDeteccion : AndroidX.Fragment.App.Fragment
    {
        View view;
        Validaciones validaciones;
        /// <summary>
        /// Count from the last consultas run. Any value above 4 shows the "see more" layout,
        /// because the slots hold only the first four policies.
        /// </summary>
        int nPolizas;
        /// <summary>
        /// Replaced on each consultas call. The click handlers read it when the tap happens, so
        /// they always use the most recently loaded list and not the one present when they were
        /// attached.
        /// </summary>
        List<Poliza> polizas;
        LinearLayout layoutButton, rootContentView;
        ImageButton ImgBtnRed, ImgBtnBlue, ImgBtnGray, ImgBtnGreen;
        TextView TextViewAliasRed, TextViewIncisoRed, TextViewVencimientoRed, TextViewAliasBlue, TextViewIncisoBlue, TextViewVencimientoBlue, TextViewAliasGray, TextViewIncisoGray, TextViewVencimientoGray, TextViewAliasGreen, TextViewIncisoGreen, TextViewVencimientoGreen;
        Button BtnVerMas;
        /// <summary>
        /// Shared by the detection flow and the "see more" button. Each use assigns a new Intent
        /// before starting it.
        /// </summary>
        Intent intent;

        /// <summary>
        /// Removes the slot widgets and clears the cached view. The next OnCreateView then inflates
        /// a fresh layout and finds its widgets again.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            rootContentView.RemoveAllViews();
            view = null;
            GC.Collect();
        }

        /// <summary>
        /// consultas must run after OnCreateView has found the widgets, since it writes straight
        /// into them. accionBotones runs here once per created view.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            consultas();
            accionBotones();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflation is skipped while a view is still cached. OnDestroyView sets it back to
            // null, so a recreated view normally gets a new layout.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.telvanex_deteccion, container, false);
            }
            Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
            rootContentView = (LinearLayout)view.FindViewById(Resource.Id.rootContentView);
            // Stretches the root container to the full screen height in pixels, independent of the
            // parent's size.
            rootContentView.LayoutParameters.Height = metrics.HeightPixels;
            view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Gone;
            TextViewAliasRed = (TextView)view.FindViewById(Resource.Id.TextViewAlias1);
            TextViewIncisoRed = (TextView)view.FindViewById(Resource.Id.TextViewInciso1);
            TextViewVencimientoRed = (TextView)view.FindViewById(Resource.Id.TextViewVencimiento1);
            TextViewAliasBlue = (TextView)view.FindViewById(Resource.Id.TextViewAlias2);
            TextViewIncisoBlue = (TextView)view.FindViewById(Resource.Id.TextViewInciso2);
            TextViewVencimientoBlue = (TextView)view.FindViewById(Resource.Id.TextViewVencimientoVehiculo2);
            TextViewAliasGray = (TextView)view.FindViewById(Resource.Id.TextViewAlias3);
            TextViewIncisoGray = (TextView)view.FindViewById(Resource.Id.TextViewInciso3);
            TextViewVencimientoGray = (TextView)view.FindViewById(Resource.Id.TextViewVencimientoVehiculo3);
            TextViewAliasGreen = (TextView)view.FindViewById(Resource.Id.TextViewAlias4);
            TextViewIncisoGreen = (TextView)view.FindViewById(Resource.Id.TextViewInciso4);
            TextViewVencimientoGreen = (TextView)view.FindViewById(Resource.Id.TextViewVencimientoVehiculo4);
            layoutButton = (LinearLayout)view.FindViewById(Resource.Id.layoutButton);
            ImgBtnRed = (ImageButton)view.FindViewById(Resource.Id.BotonRojo);
            ImgBtnBlue = (ImageButton)view.FindViewById(Resource.Id.BotonAzul);
            ImgBtnGray = (ImageButton)view.FindViewById(Resource.Id.BotonGris);
            ImgBtnGreen = (ImageButton)view.FindViewById(Resource.Id.BotonVerde);
            BtnVerMas = (Button)view.FindViewById(Resource.Id.BotonVerMas);
            BtnVerMas.Text = RecursosApp.VerMas;
            layoutButton.Visibility = ViewStates.Gone;

            // Each of the four slots gets 22% of the screen height, truncated by the int cast. For
            // example, a 1920 px screen gives 1920 × 0.22 = 422.4, which becomes 422 px per slot.
            int pixels = (int)(metrics.HeightPixels * 0.22);
            RelativeLayout relativeLayoutRed = (RelativeLayout)view.FindViewById(Resource.Id.layoutRed);
            RelativeLayout relativeLayoutBlue = (RelativeLayout)view.FindViewById(Resource.Id.layoutBlue);
            RelativeLayout relativeLayoutGray = (RelativeLayout)view.FindViewById(Resource.Id.layoutGray);
            RelativeLayout relativeLayoutGreen = (RelativeLayout)view.FindViewById(Resource.Id.layoutGreen);

            var paramOne = relativeLayoutRed.LayoutParameters;

            paramOne.Height = pixels;

            relativeLayoutRed.LayoutParameters = paramOne;

            var paramTwo = relativeLayoutBlue.LayoutParameters;

            paramTwo.Height = pixels;

            relativeLayoutBlue.LayoutParameters = paramTwo;

            var paramThree = relativeLayoutGray.LayoutParameters;

            paramThree.Height = pixels;

            relativeLayoutGray.LayoutParameters = paramThree;

            var paramFour = relativeLayoutGreen.LayoutParameters;

            paramFour.Height = pixels;

            relativeLayoutGreen.LayoutParameters = paramFour;

            // Red and gray share one drawable, and blue and green share another. All four are
            // decoded with the same 250 and 100 size arguments.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.defaulteliminar, 250, 100));
            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.defaulteliminarazul, 250, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.defaulteliminar, 250, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.defaulteliminarazul, 250, 100));
            // Built here because it needs the host Activity. The click handlers use it to decide
            // whether a policy query may proceed.
            validaciones = new Validaciones(Activity);

            return view;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            // The single & evaluates both operands as a plain boolean AND. Because of the
            // UserVisibleHint override below, the second operand is true after any assignment to
            // the hint.
            if (menuVisible & this.UserVisibleHint)
            {
                // Any failure in the reload is caught and ignored. This includes a call that
                // arrives before OnCreateView has found the widgets, when they are still null.
                try
                {
                    consultas();
                }
                catch (Exception)
                {
                }
            }
        }

        public override bool UserVisibleHint
        {
            get { return base.UserVisibleHint; }
            // The setter discards the incoming value and always stores true, so reads return true
            // once anything has been assigned.
            set { base.UserVisibleHint = true; }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloads on every resume, so policies added or removed in other screens show up when
            // the user returns.
            consultas();
        }

        /// <summary>
        /// Being async void, the caller cannot observe its exceptions, so every failure is handled
        /// inside. The loading dialog is dismissed on the success path and on both error paths.
        /// </summary>
        private async void telvanexDeteccion(Poliza poliza)
        {
            var progress = new AlertLoading(Activity);
            progress.loading();
            try
            {
                // The service is built over the app's personal folder path. The movements are
                // requested by the policy's Numero and Inciso.
                ITelvanex service = new Servicios.Telvanex(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                List<Geolocalizacion> movimientos = await service.consultaMovimientos(poliza.Numero, poliza.Inciso);
                intent = new Intent(Activity, typeof(EnckontrackDeteccionDetalles));
                // Both the movement list and the policy travel to the detail activity as JSON
                // strings under the keys "enckontrackGeo" and "objectPoliza".
                intent.PutExtra("enckontrackGeo", JsonConvert.SerializeObject(movimientos));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                // The progress dialog is dismissed before the new activity starts, so it never
                // stays over the next screen.
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                // The service's own message is shown to the user unchanged.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, Activity).Show();
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                // Any other error shows a generic message built around the "could not query
                // movements" text.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoConsultaMovimientos), Activity).Show();
            }
        }

        private void consultas()
        {
            IPolizaConf polizaService = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            // Reads the stored policies again on every call. The list order decides which slot
            // each policy lands in: index 0 goes to red, 1 to blue, 2 to gray and 3 to green.
            polizas = polizaService.obtenerPolizas();
            nPolizas = polizas.Count;
            // For example, with 6 policies the first four fill the slots and "see more" appears.
            // With 2 policies, gray and green are cleared and the button stays hidden.
            if (nPolizas > 4)
            {
                layoutButton.Visibility = ViewStates.Visible;
                // The height (230) and top padding (50) are raw pixel values, not scaled by screen
                // density.
                layoutButton.LayoutParameters.Height = 230;
                layoutButton.SetPadding(0, 50, 0, 0);
            }
            else
            {
                layoutButton.Visibility = ViewStates.Gone;
            }
            // ElementAtOrDefault returns null past the end of the list, so a slot with no policy
            // is cleared instead of throwing.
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
                TextViewAliasRed.Text = TextViewIncisoRed.Text = TextViewVencimientoRed.Text = string.Empty;
            }
            // The raw expiry date is written first and then replaced by the prefixed text when it
            // is non-empty. A null or empty date therefore leaves the field showing that raw
            // value. The same pattern holds for the gray and green slots.
            if (polizas.ElementAtOrDefault(1) != null)
            {
                TextViewAliasBlue.Text = polizas.ElementAtOrDefault(1).Alias;
                TextViewIncisoBlue.Text = polizas.ElementAtOrDefault(1).Numero;
                TextViewVencimientoBlue.Text = polizas.ElementAtOrDefault(1).FechaVencimiento;
                if (!string.IsNullOrEmpty(polizas.ElementAtOrDefault(1).FechaVencimiento))
                {
                    TextViewVencimientoBlue.Text = RecursosApp.RenovacionPolizasFechaVence + " " + polizas.ElementAtOrDefault(1).FechaVencimiento;
                }
            }
            else
            {
                TextViewAliasBlue.Text = TextViewIncisoBlue.Text = TextViewVencimientoBlue.Text = string.Empty;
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
                TextViewAliasGray.Text = TextViewIncisoGray.Text = TextViewVencimientoGray.Text = string.Empty;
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
                TextViewAliasGreen.Text = TextViewIncisoGreen.Text = TextViewVencimientoGreen.Text = string.Empty;
            }
        }

        /// <summary>
        /// Attaches handlers without detaching earlier ones. It relies on being called once per
        /// inflated view, which OnViewCreated provides.
        /// </summary>
        public void accionBotones()
        {
            ImgBtnRed.Click += delegate
            {
                // validacionPoliza is called on every tap, even on an empty slot. The query starts
                // only when the slot has a policy and the validation returned true.
                bool noPoliza = validaciones.validacionPoliza();
                if (polizas.ElementAtOrDefault(0) != null && noPoliza) telvanexDeteccion(polizas.ElementAtOrDefault(0));
            };
            ImgBtnBlue.Click += delegate
            {
                bool noPoliza = validaciones.validacionPoliza();
                if (polizas.ElementAtOrDefault(1) != null && noPoliza) telvanexDeteccion(polizas.ElementAtOrDefault(1));
            };
            ImgBtnGray.Click += delegate
            {
                bool noPoliza = validaciones.validacionPoliza();
                if (polizas.ElementAtOrDefault(2) != null && noPoliza) telvanexDeteccion(polizas.ElementAtOrDefault(2));
            };
            ImgBtnGreen.Click += delegate
            {
                bool noPoliza = validaciones.validacionPoliza();
                if (polizas.ElementAtOrDefault(3) != null && noPoliza) telvanexDeteccion(polizas.ElementAtOrDefault(3));
            };
            BtnVerMas.Click += (sender, e) =>
            {
                // Opens the full policy list with action "deteccion", from which any policy beyond
                // the first four can be reached.
                intent = new Intent(Activity, typeof(PolizaLista));
                intent.PutExtra("accion", "deteccion");
                StartActivity(intent);
            };
        }
    }

}
