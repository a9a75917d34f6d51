/*
 * Holds three Android screens. InformacionConductaVial is an activity that loads one fixed web
 * page into a WebView and keeps the page hidden behind a progress bar until loading reaches 100.
 * PagosPolizas is a fragment that reads the stored policies and shows the first four in four
 * coloured slots, refreshing them on view creation and on every resume. Tapping a slot runs the
 * validations, renews that policy and opens the receipts screen. EmergenciaAsistencia drives a
 * three-page view pager, and a tab number stored through changeTab is applied shortly after each
 * resume.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.FloatingActionButton;
using Newtonsoft.Json;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Servicios.Configuracion;
using DormeVel.Servicios.Informacion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DormeVel.Droid.Controllers
{
    /// <summary>
    /// Locked to portrait; the empty label is replaced by a resource title at the start of
    /// OnCreate.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InformacionConductaVial : AppCompatActivity
    {
        /// <summary>
        /// Root layout; OnDestroy empties it before destroying the web view.
        /// </summary>
        private RelativeLayout main_screen;
        private Android.Webkit.WebView web_view;
        /// <summary>
        /// Chrome client that drives the loading indicator from page progress. It receives the bar
        /// and the content container from OnCreate, so it can reveal the content once loading
        /// completes.
        /// </summary>
        public class myWebClient : Android.Webkit.WebChromeClient
        {
            private readonly ProgressBar progressBar;
            private readonly RelativeLayout relativeContent;
            public myWebClient(ProgressBar progressBar, RelativeLayout relativeContent)
            {
                this.progressBar = progressBar;
                this.relativeContent = relativeContent;
            }
            public async override void OnProgressChanged(Android.Webkit.WebView view, int newProgress)
            {
                // Only an exact 100 reveals the content. A lower value shows the bar again but
                // never hides the content, so content stays visible during later loads in the same
                // view.
                if (newProgress == 100)
                {
                    progressBar.Visibility = ViewStates.Invisible;
                    relativeContent.Visibility = ViewStates.Visible;
                }
                else
                {
                    progressBar.Visibility = ViewStates.Visible;
                }
            }
        }
        private ProgressBar progressBar;
        private RelativeLayout relativeContent;
        /// <summary>
        /// Set true once OnCreate has started the page load and reset to false in OnDestroy.
        /// </summary>
        private bool webCargada;

        /// <summary>
        /// Steps run in this order: base teardown, then all children are detached from the root
        /// layout so the web view leaves the hierarchy, then the web view itself is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            main_screen.RemoveAllViews();
            System.GC.Collect();
            web_view.Destroy();
            webCargada = false;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = ResX.RecursosApp.ConductaVial2;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.conducta_vial);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Views are looked up only after SetContentView. The content container starts
            // invisible, and only myWebClient makes it visible again, at progress 100.
            main_screen = (RelativeLayout)FindViewById(Resource.Id.main_screen);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBar.IndeterminateDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#B559AA"), PorterDuff.Mode.Multiply);
            relativeContent = FindViewById<RelativeLayout>(Resource.Id.relativeContent);
            web_view = (Android.Webkit.WebView)FindViewById(Resource.Id.web_view);
            relativeContent.Visibility = ViewStates.Invisible;

            web_view.SetWebChromeClient(new myWebClient(progressBar, relativeContent));
            // Installing a plain WebViewClient makes the WebView load followed links itself
            // instead of passing them to another app.
            web_view.SetWebViewClient(new Android.Webkit.WebViewClient());


            Android.Webkit.WebSettings webSettings = web_view.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.LoadsImagesAutomatically = true;
            // NoCache makes each load fetch the page from the network instead of using a cached
            // copy.
            webSettings.CacheMode = Android.Webkit.CacheModes.NoCache;
            webSettings.LoadWithOverviewMode = true;
            web_view.LoadUrl("https://conductavial.example/");
           

            webCargada = true;
        }


        /// <summary>
        /// The toolbar's up arrow reports the Home id and closes the activity. Any other item is
        /// passed to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
           return base.OnOptionsItemSelected(item);
        }
    }

    /// <summary>
    /// Fragment that shows up to four policies in fixed slots: index 0 red, 1 blue, 2 gray, 3
    /// green. The same index is used when filling a slot and when handling its tap.
    /// </summary>
    public class PagosPolizas : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Count from the most recent consultas run; a value above 4 reveals the see-more row.
        /// </summary>
        private int nPolizas;
        // Válido para POlizas Rojas
        private LinearLayout layoutButton;
        private ImageButton ImgBtnRed;
        private ImageButton ImgBtnBlue;
        private ImageButton ImgBtnGray;
        private ImageButton ImgBtnGreen;
        private TextView TextViewAliasRed;
        private TextView TextViewIncisoRed;
        private TextView TextViewVencimientoRed;
        private TextView TextViewAliasBlue;
        private TextView TextViewIncisoBlue;
        private TextView TextViewVencimientoBlue;
        private TextView TextViewAliasGray;
        private TextView TextViewIncisoGray;
        private TextView TextViewVencimientoGray;
        private TextView TextViewAliasGreen;
        private TextView TextViewIncisoGreen;
        private TextView TextViewVencimientoGreen;
        private Button BtnVerMas;
        private LinearLayout rootContentView;
        private View view;
        /// <summary>
        /// Replaced by each consultas call. The click handlers read it when tapped, so they always
        /// use the latest list.
        /// </summary>
        private List<Poliza> polizas;
        private Validaciones validaciones;
        /// <summary>
        /// Shared by polizaDetalles and the see-more handler; each of them assigns a new Intent
        /// before using it.
        /// </summary>
        private Intent intent;
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            view = null;
            System.GC.Collect();
        }
        /// <summary>
        /// consultas and accionBotones both rely on the fields that OnCreateView has already
        /// assigned. Handlers are attached once for each created view.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            consultas();
            accionBotones();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false, so the fragment machinery attaches it. The
            // layout's own toolbar is hidden inside this fragment.
            view = inflater.Inflate(Resource.Layout.mis_polizas, container, false);
            view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Visibility = ViewStates.Gone;
            // Válido para POlizas Rojas
            TextViewAliasRed = (TextView)view.FindViewById(Resource.Id.textViewAliasRed);
            TextViewIncisoRed = (TextView)view.FindViewById(Resource.Id.textViewIncisoRed);
            TextViewVencimientoRed = (TextView)view.FindViewById(Resource.Id.textViewVencimientoRed);

            //Azul
            TextViewAliasBlue = (TextView)view.FindViewById(Resource.Id.textViewAliasBlue);
            TextViewIncisoBlue = (TextView)view.FindViewById(Resource.Id.textViewIncisoBlue);
            TextViewVencimientoBlue = (TextView)view.FindViewById(Resource.Id.textViewVencimientoBlue);

            //Gris
            TextViewAliasGray = (TextView)view.FindViewById(Resource.Id.textViewAliasGray);
            TextViewIncisoGray = (TextView)view.FindViewById(Resource.Id.textViewIncisoGray);
            TextViewVencimientoGray = (TextView)view.FindViewById(Resource.Id.textViewVencimientoGray);

            //Verde
            TextViewAliasGreen = (TextView)view.FindViewById(Resource.Id.textViewAliasGreen);
            TextViewIncisoGreen = (TextView)view.FindViewById(Resource.Id.textViewIncisoGreen);
            TextViewVencimientoGreen = (TextView)view.FindViewById(Resource.Id.textViewVencimientoGreen);

            layoutButton = (LinearLayout)view.FindViewById(Resource.Id.constraint);
            ImgBtnRed = (ImageButton)view.FindViewById(Resource.Id.imgViewRed);
            ImgBtnBlue = (ImageButton)view.FindViewById(Resource.Id.imgViewBlue);
            ImgBtnGray = (ImageButton)view.FindViewById(Resource.Id.imgViewGray);
            ImgBtnGreen = (ImageButton)view.FindViewById(Resource.Id.imgViewGreen);
            BtnVerMas = (Button)view.FindViewById(Resource.Id.btnVerMas);
            BtnVerMas.Text = ResX.RecursosApp.VerMas;
            // Stays gone unless consultas finds more than four policies.
            layoutButton.Visibility = ViewStates.Gone;
            // Slot backgrounds are decoded through ResizeImage with a 200 by 100 request instead
            // of being set from the drawable directly.
            ImgBtnRed.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.fondoPolizaRoja, 200, 100));

            ImgBtnBlue.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.fondoPolizaAzul, 200, 100));
            ImgBtnGray.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.fondoPolizaRoja, 200, 100));
            ImgBtnGreen.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.fondoPolizaAzul, 200, 100));

            int height = Resources.DisplayMetrics.HeightPixels;
            BtnVerMas.Text = ResX.RecursosApp.VerMas;

            // Each slot is given a fifth of the screen height. For example, a 1920 px tall screen
            // gives 384 px per slot.
            int heightFondoPoliza = (int)(height * 0.20);

            RelativeLayout layout1 = (RelativeLayout)view.FindViewById(Resource.Id.relativeViewRed);
            RelativeLayout layout2 = (RelativeLayout)view.FindViewById(Resource.Id.relativeViewBlue);
            RelativeLayout layout3 = (RelativeLayout)view.FindViewById(Resource.Id.relativeViewGray);
            RelativeLayout layout4 = (RelativeLayout)view.FindViewById(Resource.Id.relativeViewGreen);

            // The parameters are assigned back to each layout so the new height is applied.
            var layoutParamsRed = layout1.LayoutParameters;
            layoutParamsRed.Height = heightFondoPoliza;
            layout1.LayoutParameters = layoutParamsRed;
            var layoutParamsBlue = layout2.LayoutParameters;
            layoutParamsBlue.Height = heightFondoPoliza;
            layout2.LayoutParameters = layoutParamsBlue;
            var layoutParamsGray = layout3.LayoutParameters;
            layoutParamsGray.Height = heightFondoPoliza;
            layout3.LayoutParameters = layoutParamsGray;
            var layoutParamsGreen = layout4.LayoutParameters;
            layoutParamsGreen.Height = heightFondoPoliza;
            layout4.LayoutParameters = layoutParamsGreen;

            // Built with the host activity; the slot click handlers use it for their checks.
            validaciones = new Validaciones(Activity);
            return view;
        }

        /// <summary>
        /// Shows a loading dialog and renews the policy with the device details. It then reads that
        /// policy's receipts and opens the receipts screen with both objects as JSON extras.
        /// Because the method is async void, every failure is caught here, and each path dismisses
        /// the dialog before it shows an alert or starts the activity.
        /// </summary>
        private async void polizaDetalles(Poliza poliza)
        {
            AlertLoading progress = new AlertLoading(base.Activity);
            progress.loading();
            try
            {
                // The personal folder path is the storage location handed to both PolizaConf and
                // PolizaDetalle.
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                // A stored preference string that falls back to empty when missing, plus the
                // Android secure id of the device.
                string devideAcount = PreferenceManager.GetDefaultSharedPreferences(base.Activity).GetString("pusk_token", "");
                string deviceId = Android.Provider.Settings.Secure.GetString(base.Activity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                IPolizaConf polizaConf = new PolizaConf(path);
                // Renewal is awaited to completion before the receipts are read.
                await polizaConf.renovarPoliza(poliza, TipoDispositivoEnum.Android, deviceId, devideAcount);
                IPolizaDetalle polizaDetalle = new PolizaDetalle(path);
                var listRecibos = polizaDetalle.obtenerRecibos(poliza.Numero, poliza.Inciso);
                intent = new Intent(base.Activity, typeof(InformacionConsultaPolizaRecibos));
                // The receiving activity must deserialize these extras under these exact keys.
                intent.PutExtra("objectRecibos", JsonConvert.SerializeObject(listRecibos));
                intent.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                await progress.Dismiss();
                StartActivity(intent);
            }
            catch (ServiceException se)
            {
                await progress.Dismiss();
                Alert alert = new Alert();
                alert.Aviso(se.Message, base.Activity).Show();
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                Alert alert = new Alert();
                alert.Aviso(ConfApp.MSJ_GENERICO(ResX.RecursosApp.MensajeErrorDatosPago), base.Activity).Show();
            }
        }
        /// <summary>
        /// Re-reading on resume refreshes the slots after returning from the receipts or list
        /// screens. On first display, consultas therefore runs twice: once in OnViewCreated and
        /// once here.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            consultas();
        }
        /// <summary>
        /// Slots with no policy at their index are left untouched, so they keep their layout text
        /// or the text from an earlier run.
        /// </summary>
        private void consultas()
        {
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            IPolizaConf polizaConf = new PolizaConf(path);
            polizas = polizaConf.obtenerPolizas();
            nPolizas = polizas.Count;
            // Example: with 6 policies, slots show indexes 0 to 3 and the see-more row becomes
            // visible, 230 px high with 50 px top padding. With 4 or fewer the row stays as it
            // was, and nothing here hides it again once it has been shown.
            if (nPolizas > 4)
            {
                layoutButton.Visibility = ViewStates.Visible;
                layoutButton.LayoutParameters.Height = 230;
                layoutButton.SetPadding(0, 50, 0, 0);
            }
            // ElementAtOrDefault gives null past the end of the list, so a short list fills only
            // the leading slots. For example, 2 policies fill red and blue.
            if (polizas.ElementAtOrDefault(0) != null)
            {
                TextViewAliasRed.Text = (polizas.ElementAtOrDefault(0)).Alias;
                TextViewIncisoRed.Text = (polizas.ElementAtOrDefault(0)).Numero;
                // For the red slot, the expiry line is written only when a date is present, and it
                // is prefixed with the renewal label.
                if (!String.IsNullOrEmpty((polizas.ElementAtOrDefault(0)).FechaVencimiento))
                    TextViewVencimientoRed.Text = ResX.RecursosApp.RenovacionPolizasFechaVence + " " + (polizas.ElementAtOrDefault(0)).FechaVencimiento;
            }
            if (polizas.ElementAtOrDefault(1) != null)
            {
                TextViewAliasBlue.Text = (polizas.ElementAtOrDefault(1)).Alias;
                TextViewIncisoBlue.Text = (polizas.ElementAtOrDefault(1)).Numero;
                // The raw date is written first and then replaced by the labelled text when it is
                // non-empty, so an empty date leaves this line empty.
                TextViewVencimientoBlue.Text = (polizas.ElementAtOrDefault(1)).FechaVencimiento;   
                if (!String.IsNullOrEmpty((polizas.ElementAtOrDefault(1)).FechaVencimiento))
                    TextViewVencimientoBlue.Text = ResX.RecursosApp.RenovacionPolizasFechaVence + " " + (polizas.ElementAtOrDefault(1)).FechaVencimiento;
            }
            if (polizas.ElementAtOrDefault(2) != null)
            {
                TextViewAliasGray.Text = (polizas.ElementAtOrDefault(2)).Alias;
                TextViewIncisoGray.Text = (polizas.ElementAtOrDefault(2)).Numero;
                TextViewVencimientoGray.Text = (polizas.ElementAtOrDefault(2)).FechaVencimiento;
                if (!String.IsNullOrEmpty((polizas.ElementAtOrDefault(2)).FechaVencimiento))
                    TextViewVencimientoGray.Text = ResX.RecursosApp.RenovacionPolizasFechaVence + " " + (polizas.ElementAtOrDefault(2)).FechaVencimiento;
            }
            if (polizas.ElementAtOrDefault(3) != null)
            {
                TextViewAliasGreen.Text = (polizas.ElementAtOrDefault(3)).Alias;
                TextViewIncisoGreen.Text = (polizas.ElementAtOrDefault(3)).Numero;
                TextViewVencimientoGreen.Text = (polizas.ElementAtOrDefault(3)).FechaVencimiento;

                if (!String.IsNullOrEmpty((polizas.ElementAtOrDefault(3)).FechaVencimiento))
                    TextViewVencimientoGreen.Text = ResX.RecursosApp.RenovacionPolizasFechaVence + " " + (polizas.ElementAtOrDefault(3)).FechaVencimiento;
            }
        }
        /// <summary>
        /// Each slot handler runs the policy validation first, then takes its slot's policy, and
        /// calls the phone validation only when both pass. A failed policy check or an empty slot
        /// stops the handler before the phone check runs.
        /// </summary>
        private void accionBotones()
        {
            ImgBtnRed.Click += (sender, e) =>
            {
                bool resultPoliza = validaciones.validacionPoliza();
                Poliza Order = polizas.ElementAtOrDefault(0);

                if (Order == null || !resultPoliza) return;

                bool resutTelefono = validaciones.validacionTelefono();

                if (!resutTelefono) return;
                polizaDetalles(Order);

            };
            ImgBtnBlue.Click += (sender, e) =>
            {
                bool resultPoliza = validaciones.validacionPoliza();
                Poliza Order = polizas.ElementAtOrDefault(1);

                if (Order == null || !resultPoliza) return;

                bool resutTelefono = validaciones.validacionTelefono();

                if (!resutTelefono) return;
                polizaDetalles(Order);
            };
            ImgBtnGray.Click += (sender, e) =>
            {
                bool resultPoliza = validaciones.validacionPoliza();
                Poliza Order = polizas.ElementAtOrDefault(2);

                if (Order == null || !resultPoliza) return;

                bool resutTelefono = validaciones.validacionTelefono();

                if (!resutTelefono) return;
                polizaDetalles(Order);
            };
            ImgBtnGreen.Click += (sender, e) =>
            {
                bool resultPoliza = validaciones.validacionPoliza();
                Poliza Order = polizas.ElementAtOrDefault(3);

                if (Order == null || !resultPoliza) return;

                bool resutTelefono = validaciones.validacionTelefono();

                if (!resutTelefono) return;
                polizaDetalles(Order);
            };
            // Opens the full policy list with the action extra "recibos".
            BtnVerMas.Click += (sender, e) =>
            {
                intent = new Intent(base.Activity, typeof(PolizaLista));
                intent.PutExtra("accion", "recibos");
                StartActivity(intent);
            };
        }
    }

    /// <summary>
    /// Fragment that switches a three-page view pager from tab selection or from a pending tab
    /// value stored in val.
    /// </summary>
    public class EmergenciaAsistencia : AndroidX.Fragment.App.Fragment
    {
        private View view;
        RelativeLayout asistencia_content;
        public AndroidX.ViewPager.Widget.ViewPager viewPagerr;
        Google.Android.Material.Tabs.TabLayout tabLayout;
        /// <summary>
        /// Pending tab marker: "1", "2", "3" or empty. tab() clears it after applying it.
        /// </summary>
        string val = "";

        /// <summary>
        /// The null-conditional call skips RemoveAllViews when the container was never assigned.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            asistencia_content?.RemoveAllViews();
            view = null;
            System.GC.Collect();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Posts tab() to the pager's message queue to run 50 ms later, instead of calling it
            // directly during OnResume.
            this.viewPagerr.PostDelayed(new Action(() => tab()), 50);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Positions 0, 1 and 2 smooth-scroll the pager to the same page and set the
            // MainActivity title to Emergencia, Colision or Asistencia. Any other position is
            // ignored.
            tabLayout.TabSelected += delegate (object sender, Google.Android.Material.Tabs.TabLayout.TabSelectedEventArgs e)
                {
                    if (e.Tab.Position == 0)
                    {
                        viewPagerr.SetCurrentItem(e.Tab.Position, true);
                        (MainActivity.Context as MainActivity).changeTitle(ResX.RecursosApp.Emergencia);
                    }
                    if (e.Tab.Position == 1)
                    {
                        viewPagerr.SetCurrentItem(e.Tab.Position, true);
                        (MainActivity.Context as MainActivity).changeTitle(ResX.RecursosApp.Colision);
                    }
                    if (e.Tab.Position == 2)
                    {
                        viewPagerr.SetCurrentItem(e.Tab.Position, true);
                        (MainActivity.Context as MainActivity).changeTitle(ResX.RecursosApp.Asistencia);
                    }
                };

        }
        /// <summary>
        /// "1", "2" or "3" store a pending tab and return it. "obtener" or any other string leaves
        /// val unchanged. Every path returns the current val, so a call with "obtener" only reads
        /// it.
        /// </summary>
        public string changeTab(string args)
        {
            if (args == "1")
                val = "1";
            else if (args == "2")
                val = "2";
            else if (args == "3")
                val = "3";
            else if (args == "obtener")
                return val;
            return val;

        }
        /// <summary>
        /// Maps "1" to page 0, "2" to page 1 and "3" to page 2, then clears val so a pending tab is
        /// applied only once. An empty or unknown value leaves the pager where it is. Any exception
        /// raised here is caught and dropped.
        /// </summary>
        public void tab()
        {
            try
            {
                string obtenerTab = this.changeTab("obtener");
                if (obtenerTab == "1")
                {
                    viewPagerr.SetCurrentItem(0, true);
                    val = "";
                }
                if (obtenerTab == "2")
                {
                    viewPagerr.SetCurrentItem(1, true);
                    val = "";
                }
                if (obtenerTab == "3")
                {
                    viewPagerr.SetCurrentItem(2, true);
                    val = "";
                }
            }
            catch (Exception ex)
            {

            }

        }

    }
}
