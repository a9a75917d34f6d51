/*
 * Hosts the app's main screen: a toolbar, a navigation drawer and three swipeable pages, plus a
 * hidden emergency panel that slides up to show an open claim report and track the assigned
 * ajustador on a map. OnCreate sets the language, views and map helper, routes to a page or action
 * named by the "acme1" extra, registers a receiver for push broadcasts and starts the database
 * load. The panel can be opened by a push broadcast, by a policy returned from a selection screen,
 * by the launching intent, or by GoEmergencia with polling on; these fetch the open siniestro,
 * fill the panel, slide it up and start buscarAjustador. The polling methods call themselves again
 * after waits of secSeguirAjustador or secBuscarReporte seconds. Three things stop them: the
 * poliza/inciso pair stored in preferences, the timestamps of the last requests, and counters that
 * are set when the panel closes or the activity pauses.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;
using Google.Android.Material.Navigation;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Content.Res;
using Android.OS;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Newtonsoft.Json;
using Android.Preferences;
using Android.Webkit;
using Plugin.Connectivity;
using static Android.Graphics.Paint;
using Android.Net;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Provider;
using Android.Database.Sqlite;
using DormeVel.Droid.Controllers;
using DormeVel.Servicios.Informacion;
using DormeVel.Rest.Modelo.Ajustador;
using DormeVel.Modelo.Configuracion;
using System.Threading;
using System.Globalization;
using DormeVel.Servicios.Configuracion;
using ZXing.Mobile;
using ZXing;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Droid.Utils;
using Android.Gms.Common.Apis;
using DormeVel.Exceptions;
using Google.Android.Material.Snackbar;
using DormeVel.ResX;
using Android;
using static Android.Views.View;
using Plugin.Connectivity.Abstractions;
using Java.Util;
using static Google.Android.Material.Navigation.NavigationView;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Droid
{
    /// <summary>
    /// Portrait only; MultiProcess lets Android create the activity in the process of the component
    /// that starts it.
    /// </summary>
    [Activity(Label = "DormeVel", ScreenOrientation = ScreenOrientation.Portrait, HardwareAccelerated = true, MultiProcess = true)]
    public class MainActivity : AppCompatActivity
    {
		DrawerLayout drawerLayout;
		ViewPager viewPager;
        /// <summary>
        /// The emergency panel; OnCreate parks it just below the screen, and SlideToAbove and
        /// SlideToDown move it in and out.
        /// </summary>
        RelativeLayout FrameEmergencia;
        /// <summary>
        /// Location helper created in OnCreate; initLocation runs again when the language screen
        /// returns.
        /// </summary>
        public Utils.LocationQM locationQM;
        /// <summary>
        /// Set in OnCreate; while it is true, permission results are forwarded to
        /// validaciones.getPermissiongGPSCode.
        /// </summary>
        public Boolean isLoadingApp;
        /// <summary>
        /// Screen height in pixels; disHeight + 1 is the offset used to hide the panel past the
        /// bottom edge.
        /// </summary>
        int disHeight;
        int disWidth;
        /// <summary>
        /// Text of the dialog shown when addMarker reports arrival; readable and writable through
        /// Ajustador_mensaje.
        /// </summary>
        string ajustador_mensaje = "¡El procurador ha llegado!";
        /// <summary>
        /// Distance passed to addMarker with each ajustador position; readable and writable through
        /// Ajustador_metros.
        /// </summary>
        double ajustador_metros = 200;


        /// <summary>
        /// Title and message handed to the EmergenciaPantallaBloque screen that GoEmergencia opens.
        /// </summary>
        string pantalla_title = "Solicitando";
        string pantalla_mensaje = "Tu solicitud ha sido recibida en breve nos comunicaremos contigo.";

        /// <summary>
        /// Map helper for the panel; the flow methods clear it, centre it on the user and add
        /// ajustador markers to it.
        /// </summary>
        MapaEmergencia mapaEm;
        MainActivityActions MainActions;
        PrefManager prefManager;
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// Language code: 1 es, 2 en, 3 ja, 4 ko, taken from preferences or from the device
        /// language through codigo_idioma.
        /// </summary>
        int id_idioma;
        int vista;
        Validaciones validaciones;


        /// <summary>
        /// JSON of a Poliza returned by the selection screen; AjustadorClose consumes it and clears
        /// it.
        /// </summary>
        public string plzAjustador;
        /// <summary>
        /// True while the panel is up; SlideToAbove sets it and SlideToDown clears it.
        /// </summary>
        Boolean statusVentana;
        /// <summary>
        /// Attempt count for emergenciaVentana; polling stops once it reaches 10, and both slide
        /// methods reset it to 0.
        /// </summary>
        int countNumGOEmergencia = 0;
        /// <summary>
        /// A value of 0 lets buscarAjustador query positions. A value of 1 turns its next pass into
        /// a no-op, ending the loop; it is set on pause, on stop, on close and on arrival.
        /// </summary>
        int countBuscarajustador = 0;
        /// <summary>
        /// Both flags are reset to 0 at the start of each panel flow and set to 1 after the first
        /// position arrives. encontroAjustador decides whether the waiting view is shown, and
        /// existaUnaPosicion picks the ServiceException branch.
        /// </summary>
        int existaUnaPosicion = 0;
        int encontroAjustador = 0;
        /// <summary>
        /// Seconds between ajustador position requests, also used as their minimum spacing; it is
        /// static, so every instance shares the value.
        /// </summary>
        public static double secSeguirAjustador = 60;
        /// <summary>
        /// Seconds between open-report requests, also used as their minimum spacing in the report
        /// polls.
        /// </summary>
        public static double secBuscarReporte = 60;
        /// <summary>
        /// Request code of the language screen; OnActivityResult reads a result with any other code
        /// as a policy selection.
        /// </summary>
        public static int open_activity_idiomas = 1100;

        public static string ACTION_RELOAD = "reload_deducibles";
        /// <summary>
        /// Action of the non-exported broadcast that MainBroadcast listens for.
        /// </summary>
        public static string ACTION_PUSH = "numReporte";
        // The running main activity, for the screens it hosts.
        public static Context Context { get; private set; }

        /// <summary>
        /// Both timestamps start one interval in the past, so the first gated call passes its
        /// elapsed &gt;= interval test at once.
        /// </summary>
        DateTime lastPetAjustador = DateTime.Now.Subtract(TimeSpan.FromSeconds(secSeguirAjustador));
        DateTime lastPetReporte = DateTime.Now.Subtract(TimeSpan.FromSeconds(secBuscarReporte));

        /// <summary>
        /// The stored followed policy split on commas: index 0 is the poliza, index 1 the inciso.
        /// </summary>
        List<string> prefSeguirAjustador;

        //VENTANA REPORTE
        TextView EmergenciaReporteTextViewClave;
        /// <summary>
        /// Panel views; EmergenciaReporte looks them up again each time it fills the panel, so they
        /// stay unset until its first call.
        /// </summary>
        TextView EmergenciaReporteTextViewAjustador;
        TextView EmergenciaReporteTextViewTituloProcurador;
        TextView EmergenciaReporteTextViewTelefono;
        TextView EmergenciaReporteTextViewReporte;
        TextView EmergenciaReporteTextViewLlegada;
        RelativeLayout EmergenciaReporteRelativeLayoutMapaEsperando;
        TextView EmergenciaReporteTextMapaEsperando;
        /// <summary>
        /// Unlike the other panel views, this fragment is taken in OnCreate and handed to
        /// MapaEmergencia.
        /// </summary>
        SupportMapFragment EmergenciaReporteMapFragment;
        LinearLayout EmergenciaReporteLinearMapFragment;

        /// <summary>
        /// Registered in OnCreate for ACTION_PUSH.
        /// </summary>
        MainBroadcast mainBroadcast;
		
		/// <summary>
		/// Forces a full garbage collection after the framework's own handling.
		/// </summary>
		public override void OnLowMemory()
		{
			base.OnLowMemory ();
			System.GC.Collect ();
		}
		

		public void initLocation()
        {
            locationQM.initLocation();
        }

        /// <summary>
        /// The static Context, the helpers and location start before base.OnCreate. On first launch
        /// the welcome screen is started, but this activity keeps building underneath it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
		{
            Context = this;
            MainActions = new MainActivityActions(this);
            validaciones = new Validaciones(this);
            prefManager = new PrefManager(this);
            locationQM = new DormeVel.Droid.Utils.LocationQM(this);
            locationQM.initLocation();

            if (prefManager.isFirstTimeLaunch())
            {
                Intent it = new Intent(this, typeof(WelcomeActivity));
                it.PutExtra("From", "mainActivity");
                StartActivity(it);
            }

            // Device locale such as "es_MX"; its language part feeds codigo_idioma later if no
            // language is stored.
            string idioma = Resources.Configuration.Locale.ToString();
            validaciones.GetLocationPermissionAsync();//Se pregunta por los permisos necesarios para pintar mapa
            validaciones.requestedGPSPermission();

            string[] idiomaFormateado = idioma.Split('_');
            id_idioma = prefManager.getIdioma();

            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.MainScreen_3);

            // A stored choice overrides the device locale for the .NET culture, the Java default
            // locale and RecursosApp, so later RecursosApp lookups use that language.
            if (id_idioma != 0)
            {
                CultureInfo idiomaApp = null;
                switch (id_idioma)
                {
                    case 1:
                        idiomaApp = new CultureInfo("es-MX");
                        Java.Util.Locale.Default = new Java.Util.Locale("es_MX");
                        break;
                    case 2:
                        idiomaApp = new CultureInfo("en-US");
                        Java.Util.Locale.Default = new Java.Util.Locale("en_US");
                        break;
                    case 3:
                        idiomaApp = new CultureInfo("ja-JP");
                        Java.Util.Locale.Default = new Java.Util.Locale("ja_JP");
                        break;
                    case 4:
                        idiomaApp = new CultureInfo("ko-KR");
                        Java.Util.Locale.Default = new Java.Util.Locale("ko_KR");
                        break;
                }
                Thread.CurrentThread.CurrentCulture = idiomaApp;
                Thread.CurrentThread.CurrentUICulture = idiomaApp;
                DormeVel.ResX.RecursosApp.Culture = idiomaApp;
            }

            // A freshly created activity is allowed to poll for the ajustador.
            countBuscarajustador = 0;

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);


            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetTitle(Resource.String.inicio);
            // Enables the home button; the drawer toggle wired below draws the drawer icon on it.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);





            // SUB MENU

            var navView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navView.SetBackgroundColor(Color.ParseColor("#EBECEC"));

            navView.NavigationItemSelected += NavigationView_NavigationItemSelected;

            // The toggle keeps the toolbar icon in step with the drawer; SyncState applies the
            // drawer's current open or closed state.
            ActionBarDrawerToggle toggle = new ActionBarDrawerToggle(this, drawerLayout, toolbar, Resource.String.abc_action_bar_home_description, Resource.String.abc_action_bar_up_description);
            drawerLayout.AddDrawerListener(toggle);
            toggle.SyncState();




            // Example: locale "en_US" splits to "en", which gives 2; an unlisted language gives 0.
            if (id_idioma == 0)
            {
                id_idioma = codigo_idioma(idiomaFormateado[0]);
            }

            // Pages at tab positions 0, 1 and 2, the indices changeByStringTab names iInicio,
            // iEmergencia and iPagPol. Both icon arrays below are indexed by the same position, so
            // all three arrays must keep the same length and order.
            AndroidX.Fragment.App.Fragment[] fragments =

             {
                new Controllers.Inicio(id_idioma),
                new Controllers.Informacion(id_idioma),
                new Controllers.PagosPolizas()
            };
            int[] icons =
                {
                Resource.Drawable.inicioG,
                Resource.Drawable.emergencia,
                Resource.Drawable.polizaG

                };
            int[] iconsSelected =
               {
                Resource.Drawable.inicio,
                Resource.Drawable.asistenciaSelected,
                Resource.Drawable.polizas

                };

            IMenu menu = navView.Menu;

            // Translated titles for each tab position, looked up when a tab is selected.
            Idioma traducciones = new Idioma(this, id_idioma);
            int[] titulosMenu = traducciones.titulosInicio(navView);

            viewPager = FindViewById<ViewPager>(Resource.Id.contenedor);
            // The adapter gets the unselected icons; the tab listeners below swap icons as the
            // selection changes.
            viewPager.Adapter = new Utils.TabsFragmentPagerAdapter(this.SupportFragmentManager, fragments, icons);

            Google.Android.Material.Tabs.TabLayout tabLayout = FindViewById<Google.Android.Material.Tabs.TabLayout>(Resource.Id.tabLayout);
            tabLayout.SetSelectedTabIndicatorColor(Color.ParseColor("#B559AA"));
            tabLayout.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
            tabLayout.SetupWithViewPager(viewPager);

            View chat = FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.fab);
            chat.Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(Controllers.Chat)));
            };
            // The chat button is wired to its screen but hidden.
            chat.Visibility = ViewStates.Gone;



            // Event Selected
            tabLayout.TabSelected += (object sender, TabLayout.TabSelectedEventArgs e) =>
            {
                // Keeps the pager in step with a tapped tab.
                viewPager.SetCurrentItem(e.Tab.Position, true);

                // The tab text becomes a single space carrying an ImageSpan of the selected icon,
                // sized to its intrinsic bounds, so the tab shows only the image.
                e.Tab.SetText("");
                Drawable d =
                Android.App.Application.Context.Resources.GetDrawable(iconsSelected[(int)e.Tab.Position]);
                d.SetBounds(0, 0, d.IntrinsicWidth, d.IntrinsicHeight);
                Android.Text.SpannableString sb = new Android.Text.SpannableString(" ");
                var imageSpan = new Android.Text.Style.ImageSpan(d, Android.Text.Style.SpanAlign.Baseline);
                sb.SetSpan(imageSpan, 0, 1, Android.Text.SpanTypes.ExclusiveExclusive);
                e.Tab.SetText(sb);

                // The toolbar title follows the selected tab position.
                SupportActionBar.SetTitle(titulosMenu[(int)e.Tab.Position]);
            };

            // Event UnSelected
            tabLayout.TabUnselected += (object sender, TabLayout.TabUnselectedEventArgs e) =>
            {
                // Same span technique, restoring the unselected icon from icons.
                e.Tab.SetText("");
                Drawable d =
                Android.App.Application.Context.Resources.GetDrawable(icons[(int)e.Tab.Position]);
                d.SetBounds(0, 0, d.IntrinsicWidth, d.IntrinsicHeight);
                Android.Text.SpannableString sb = new Android.Text.SpannableString(" ");
                var imageSpan = new Android.Text.Style.ImageSpan(d, Android.Text.Style.SpanAlign.Baseline);
                sb.SetSpan(imageSpan, 0, 1, Android.Text.SpanTypes.ExclusiveExclusive);
                e.Tab.SetText(sb);
            };

            // The pager starts on page 0 before any routing by extra.
            changeByStringTab("inicio");

            // Route named by the launching intent's "acme1" extra; if the extra is absent the
            // pager stays on page 0.
            string resultados = Intent.GetStringExtra("acme1") ?? "";
            // Only "inicio", "emergencia" and "pagos" change the page in changeByStringTab; every
            // other name passed there leaves the current page as it is.
            if (!resultados.Equals(""))
            {
                if (resultados.Equals("inicio"))
                {
                    changeByStringTab("inicio");
                }
                else if (resultados.Equals("emergencia"))
                {
                    changeByStringTab("emergencia");
                }
                else if (resultados.Equals("pagos"))
                {
                    changeByStringTab("pagos");
                }
                else if (resultados.Equals("informacion"))
                {
                    changeByStringTab("informacion");
                }
                else if (resultados.Equals("asistencia"))
                {
                    changeByStringTab("emergencia", "asistencia");
                }
                else if (resultados.Equals("numsEmergencia"))
                {
                    changeByStringTab("numsEmergencia");
                }
                else if (resultados.Equals("configuracion"))
                {
                    changeByStringTab("configuracion");
                }
                else if (resultados.Equals("telvanex"))
                {
                    changeByStringTab("enckontrack");
                }
                else if (resultados.Equals("poliza")) //polizas
                {
                    // For "poliza", the "acme2" and "acme3" extras carry the policy and inciso to
                    // open.
                    string poliza = Intent.GetStringExtra("acme2");
                    string inciso = Intent.GetStringExtra("acme3");
                    MainActions.polizaDetalles(poliza, inciso);
                }
                else if (resultados.Equals("avisos"))
                {
                    changeByStringTab("informacion", "avisos");
                }
                else if (resultados.Equals("reporteAjustador"))
                {
                    // For "reporteAjustador", the same extras open the panel, subject to
                    // preguntaEmergenciaVentana's check against the stored followed policy and the
                    // report interval.
                    preguntaEmergenciaVentana(Intent.GetStringExtra("acme2"), Intent.GetStringExtra("acme3"));
                }
            }


            Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
            float screenDensity = metrics.Density;
            Android.Util.DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            this.disHeight = displayMetrics.HeightPixels;
            this.disWidth = displayMetrics.WidthPixels;
            FrameEmergencia = FindViewById<RelativeLayout>(Resource.Id.FrameEmergencia);
            // Places the panel one pixel past the bottom edge of the screen until SlideToAbove
            // brings it to 0.
            FrameEmergencia.TranslationY = this.disHeight + 1;
            this.EmergenciaReporteMapFragment = (SupportMapFragment)this.SupportFragmentManager.FindFragmentById(Resource.Id.EmergenciaReporteMapFragment);

            Button EmergenciaReporteButtonSeguir2 = (Button)this.FindViewById(Resource.Id.EmergenciaReporteButtonSeguir);
            LinearLayout layoutFrangmentMap = (LinearLayout)this.FindViewById(Resource.Id.EmergenciaReporteLinearMapFragment);


            // Read after the culture is set above, so the label comes out in the chosen language.
            EmergenciaReporteButtonSeguir2.Text = RecursosApp.SeguirAjustador;

            mapaEm = new MapaEmergencia(this.EmergenciaReporteMapFragment, this, EmergenciaReporteButtonSeguir2, layoutFrangmentMap, this.SupportFragmentManager);
            mapaEm.iniciar();

            mainBroadcast = new MainBroadcast(this);
            // Non-exported, so broadcasts from other apps are not delivered to MainBroadcast.
            RegisterReceiver(mainBroadcast, new IntentFilter(ACTION_PUSH), ReceiverFlags.NotExported);
            // Set just before the database load starts; dataBase is not awaited.
            this.isLoadingApp = true;
            dataBase();
        }



        /// <summary>
        /// async void: the database load is awaited before the push registration (which writes
        /// the device to the same file the load replaces), the version check and policy renewal,
        /// but OnCreate does not wait for any of it.
        /// </summary>
        private async void dataBase()
        {
            await MainActions.cargarDatabase();
            // The registration service is started only when Play services are present.
            if (MainActions.IsPlayServicesAvailable())
            {
                Intent intent = new Intent(this, typeof(RegistrationIntentService));
                StartService(intent);
            }
            MainActions.verificarVersion();
            MainActions.renovarPolizas();
            validaciones.validacionesSinAccion();//Son llamadas que se usan para pedir permisos
        }

        /// <summary>
        /// Maps a two-letter language to the codes the switch in OnCreate handles; any other
        /// language gives 0.
        /// </summary>
        int codigo_idioma(string idioma)
        {
            int id_idioma = 0;
            switch (idioma)
            {
                case "es":
                    id_idioma = 1;
                    break;
                case "en":
                    id_idioma = 2;
                    break;
                case "ja":
                    id_idioma = 3;
                    break;
                case "ko":
                    id_idioma = 4;
                    break;
                default:
                    break;
            }
            return id_idioma;
        }

        /// <summary>
        /// A result for the language screen restarts location. A result for any other request code,
        /// such as 1 from seleccionarPoliza, stores the selected policy JSON, or null when no data
        /// came back; OnResume then consumes it through AjustadorClose.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum]  Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == open_activity_idiomas)
            {
                locationQM.initLocation();
            }
            else
            {
                plzAjustador = data?.GetStringExtra("polizaAjustador");
            }
        }

        /// <summary>
        /// Does nothing unless a policy was returned. It first resets the report timestamp so
        /// preguntaEmergenciaVentana passes its interval check. It then stores the policy as the
        /// followed pair that check compares, and clears the field so a later resume does not
        /// repeat the request.
        /// </summary>
        public void AjustadorClose()
        {
            if (!string.IsNullOrEmpty(this.plzAjustador))
            {
                restarSecBuscarReporte();
                Poliza poliza = JsonConvert.DeserializeObject<Poliza>(this.plzAjustador);
                prefManager.setSeguirAjustador(poliza.Numero, poliza.Inciso);
                preguntaEmergenciaVentana(poliza.Numero, poliza.Inciso);
                this.plzAjustador = null;
            }
        }

		/// <summary>
		/// Forces a collection, then consumes any policy selection that OnActivityResult delivered;
		/// Android runs OnActivityResult before OnResume.
		/// </summary>
		protected override void OnResume ()
		{
			
			System.GC.Collect();
			
            base.OnResume();

            this.AjustadorClose();
        }

        public void changeTitle(string title)
        {
            toolbar.Title = title;
        }

        /// <summary>
        /// On API level 20 and below, if the progress screen is still open, it waits 50 ms and then
        /// broadcasts that screen's close action.
        /// </summary>
        protected override async void OnRestart()
        {
            
            base.OnRestart();
            if ((int)Build.VERSION.SdkInt <= 20 && AndroidProgressV4.progressActivityIsOpen())
            {
                await Task.Delay(50);
                Intent broadcast = new Intent(AndroidProgressV4.ACTION_CLOSE);
                SendBroadcast(broadcast);
            }
        }

        /// <summary>
        /// Sets countBuscarajustador to 1 so a pending buscarAjustador pass stops instead of
        /// querying; resuming does not reset it, only SlideToAbove does.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            countBuscarajustador = 1;
        }

        /// <summary>
        /// Same stop signal as OnPause, for the case where the activity goes fully out of view.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            countBuscarajustador = 1;
        }

        /// <summary>
        /// Moves the pager to a page by name, with smooth scrolling; subTab is not read.
        /// </summary>
        public void changeByStringTab(string tab, string subTab = null)
        {
            int actualTab = viewPager.CurrentItem;
            int iInicio = 0, iEmergencia = 1, iPagPol = 2;
            if (tab == "inicio")
            {
                viewPager.SetCurrentItem(iInicio, true);
            }
            if (tab == "emergencia")
            {
                viewPager.SetCurrentItem(iEmergencia, true);
            }
            if (tab == "pagos")
            {
                viewPager.SetCurrentItem(iPagPol, true);
            }
        }

        /// <summary>
        /// Each entry first returns the pager to page 0 and then opens its screen; Condicionados
        /// and Configuracion receive the language code as "idIdioma". The drawer closes after every
        /// selection, including unknown ids.
        /// </summary>
        void NavigationView_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            switch (e.MenuItem.ItemId)
            {
                case Resource.Id.nav_procurador:
                    this.changeByStringTab("inicio");
                    this.MainActions.openAjustador();
                    break;
                case Resource.Id.nav_poliza:
                    this.changeByStringTab("inicio");
                    StartActivity(new Intent(ApplicationContext, typeof(Controllers.InformacionConsultaPoliza)));
                    break;
                case Resource.Id.nav_numeros:
                    this.changeByStringTab("inicio");
                    StartActivity(new Intent(ApplicationContext, typeof(Controllers.NumerosEmergencia)));
                    break;
                case Resource.Id.nav_coberturas:
                    this.changeByStringTab("inicio");
                    Intent n = new Intent(ApplicationContext, typeof(Controllers.Condicionados));
                    n.PutExtra("idIdioma", this.id_idioma);
                    StartActivity(n);
                    break;
                case Resource.Id.nav_configuracion:
                    this.changeByStringTab("inicio");
                    Intent intent = new Intent(this, typeof(Controllers.Configuracion));
                    intent.PutExtra("idIdioma", this.id_idioma);
                    StartActivity(intent);
                    break;
                case Resource.Id.nav_acerdade:
                    this.changeByStringTab("inicio");
                    StartActivity(new Intent(ApplicationContext, typeof(MenuAcercaDe)));
                    break;
                case Resource.Id.nav_ayuda:
                    this.changeByStringTab("inicio");
                    MainActions.ayuda();
                    break;
                default:
                    break;
            }
            drawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Inflates menu_main and makes the configuration action visible.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_main, menu);
            if (menu != null)
            {
                menu.FindItem(Resource.Id.actionConfiguracion).SetVisible(true);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Home finishes the activity; the configuration action does the same as its drawer entry.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                case Resource.Id.actionConfiguracion:
                    this.changeByStringTab("inicio");
                    Intent intent = new Intent(this, typeof(Controllers.Configuracion));
                    intent.PutExtra("idIdioma", this.id_idioma);
                    StartActivity(intent);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Marks the panel open, lets both polling counters start again, and plays the 1000 ms
        /// slide_up animation. FillAfter holds the animation's end frame, and TranslationY 0 brings
        /// the panel from its off-screen offset into place.
        /// </summary>
        public void SlideToAbove()
        {
            this.countBuscarajustador = 0;
            this.countNumGOEmergencia = 0;
            this.statusVentana = true;
            Android.Views.Animations.Animation slide = null;
            slide = Android.Views.Animations.AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.slide_up);
            slide.Duration = 1000;
            slide.FillAfter = true;
            slide.FillEnabled = true;
            slide.SetAnimationListener(new AnimSlideAbove(FrameEmergencia));
            FrameEmergencia.StartAnimation(slide);
            FrameEmergencia.TranslationY = (float)0;
        }

        /// <summary>
        /// Marks the panel closed and sets countBuscarajustador to 1 so buscarAjustador stops. The
        /// end offset mF, disHeight + 1 at every call in this class, goes to the AnimSlideDown
        /// listener, and the map is cleared.
        /// </summary>
        public void SlideToDown(int mF)
        {

            this.statusVentana = false;
            this.countBuscarajustador = 1;
            this.countNumGOEmergencia = 0;
            Android.Views.Animations.Animation slide = null;
            slide = Android.Views.Animations.AnimationUtils.LoadAnimation(Android.App.Application.Context, Resource.Animation.slide_down);
            slide.Duration = 1000;
            slide.FillAfter = true;
            slide.FillEnabled = true;
            slide.SetAnimationListener(new AnimSlideDown(FrameEmergencia, mF));
            FrameEmergencia.StartAnimation(slide);
            this.mapaEm.limiparMapar();

        }

        /// <summary>
        /// Entry point from MainBroadcast, ignored while the panel is up. No followed-policy or
        /// interval check applies here, and every exception is caught without a message, so a push
        /// with no open report leaves the screen unchanged.
        /// </summary>
        public async void pushEmergenciaVenatana(string poliza, string inciso)
        {
            if (this.statusVentana == true)
            {
                return;
            }
            encontroAjustador = 0;
            existaUnaPosicion = 0;
            IPolizaDetalle polizaDetalleSvc = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            try
            {
                Siniestro sinestro = await polizaDetalleSvc.consultaSiniestroAbierto(poliza, inciso);
                // The 150 ms pauses separate map setup, clearing and placing the user on the map.
                this.mapaEm.iniciar();
                await Task.Delay(150);
                this.mapaEm.limiparMapar();
                await Task.Delay(150);
                this.mapaEm.posicionUsuario();
                await Task.Delay(150);
                this.EmergenciaReporte(sinestro);
                this.SlideToAbove();
                // Backdating the position timestamp by one interval lets buscarAjustador pass its
                // gate at once.
                lastPetAjustador = DateTime.Now.Subtract(TimeSpan.FromSeconds(secSeguirAjustador));
                this.buscarAjustador(poliza, inciso, sinestro);
            }
            catch (ReporteAbiertoException e) { }
            catch (ServiceException e) { }
            catch (Exception e) { }
        }

        /// <summary>
        /// User-facing variant. It requires the poliza/inciso to equal the stored followed pair and
        /// at least secBuscarReporte seconds since the last report request, shows a loading dialog
        /// while it works, and reports any failure in an alert. Example: called 30 s after a
        /// previous request with the default 60, it returns silently.
        /// </summary>
        public async void preguntaEmergenciaVentana(string poliza, string inciso)
        {
            encontroAjustador = 0;
            existaUnaPosicion = 0;
            // The stored pair is read in the form "poliza,inciso".
            prefSeguirAjustador = new List<string>(prefManager.getSeguirAjustador().Split(','));
            if (!((((poliza == prefSeguirAjustador[0]) && (inciso == prefSeguirAjustador[1])) && ((DateTime.Now.Subtract(lastPetReporte).TotalSeconds >= secBuscarReporte)))))
            {
                return;
            }
            lastPetReporte = DateTime.Now;
            IPolizaDetalle polizaDetalleSvc = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                Siniestro sinestro = await polizaDetalleSvc.consultaSiniestroAbierto(poliza, inciso);
                this.mapaEm.iniciar();
                await Task.Delay(100);
                this.mapaEm.limiparMapar();
                await Task.Delay(100);
                this.mapaEm.posicionUsuario();
                await progress.Dismiss();
                this.EmergenciaReporte(sinestro);
                // If the panel is already up, only its text is refreshed and tracking is not
                // started again.
                if (!this.statusVentana)
                {
                    this.SlideToAbove();
                    lastPetAjustador = DateTime.Now.Subtract(TimeSpan.FromSeconds(secSeguirAjustador));
                    this.buscarAjustador(poliza, inciso, sinestro);
                }
            }
            catch (ReporteAbiertoException e)
            {
                new Alert().Aviso(e.Message, this).Show();
                await progress.Dismiss();
            }
            catch (ServiceException e)
            {
                new Alert().Aviso(e.Message, this).Show();//Mensaje no hay reporte
                await progress.Dismiss();
            }
            catch (Exception e)
            {
                new Alert().Aviso(e.Message, this).Show();
                await progress.Dismiss();
            }
        }

        /// <summary>
        /// Request code 1 sends the result into plzAjustador through OnActivityResult.
        /// </summary>
        public void seleccionarPoliza()
        {
            Intent intent = new Intent(this, typeof(PolizaSeleccionar));
            intent.PutExtra("accion", "seleccionarAjustador");
            this.StartActivityForResult(intent, 1);
        }

        /// <summary>
        /// Polls for a report number after GoEmergencia, stamping lastPetReporte on each attempt. A
        /// missing numReporte or any exception raises countNumGOEmergencia, waits secBuscarReporte
        /// and calls this method again; that wait is what lets the next interval check pass.
        /// Example: with the defaults there are at most 10 attempts about 60 s apart, and after the
        /// tenth failure the try body is skipped and the loop ends without a message.
        /// </summary>
        public async void emergenciaVentana(string poliza, string inciso)
        {
            prefSeguirAjustador = new List<string>(prefManager.getSeguirAjustador().Split(','));
            if (!((((poliza == prefSeguirAjustador[0]) && (inciso == prefSeguirAjustador[1])) && ((DateTime.Now.Subtract(lastPetReporte).TotalSeconds >= secBuscarReporte)))))
            {
                return;
            }
            lastPetReporte = DateTime.Now;

            encontroAjustador = 0;
            existaUnaPosicion = 0;
            IPolizaDetalle polizaDetalleSvc = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            try
            {
                if (this.countNumGOEmergencia < 10)
                {
                    if (!((poliza == prefSeguirAjustador[0])
                       && (inciso == prefSeguirAjustador[1])))
                    {
                        return;
                    }
                    Siniestro sinestro = await polizaDetalleSvc.consultaSiniestroAbierto(poliza, inciso);
                    if (sinestro.numReporte == null)
                    {
                        this.countNumGOEmergencia++;
                        await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                        this.emergenciaVentana(poliza, inciso);
                        return;
                    }
                    // Closes the waiting screen that GoEmergencia opened before the panel is
                    // shown.
                    Intent broadcast = new Intent(EmergenciaPantallaBloque.ACTION_CLOSE);
                    SendBroadcast(broadcast);
                    await Task.Delay(150);
                    this.mapaEm.iniciar();
                    await Task.Delay(150);
                    this.mapaEm.limiparMapar();
                    await Task.Delay(100);
                    this.mapaEm.posicionUsuario();
                    this.EmergenciaReporte(sinestro);
                    if (!this.statusVentana)
                    {
                        this.SlideToAbove();
                        lastPetAjustador = DateTime.Now.Subtract(TimeSpan.FromSeconds(secSeguirAjustador));
                        this.buscarAjustador(poliza, inciso, sinestro);
                    }
                }
            }
            catch (ReporteAbiertoException eRA)
            {
                this.countNumGOEmergencia++;
                await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                this.emergenciaVentana(poliza, inciso);
            }
            catch (ServiceException eSE)
            {
                this.countNumGOEmergencia++;
                await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                this.emergenciaVentana(poliza, inciso);
            }
            catch (Exception e)
            {
                this.countNumGOEmergencia++;
                await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                this.emergenciaVentana(poliza, inciso);
            }
        }

        /// <summary>
        /// Resets the report timestamp so the first emergenciaVentana check passes, and records
        /// poliza/inciso as the followed pair every polling gate compares. It then shows the
        /// waiting screen with Pantalla_title and Pantalla_mensaje. With pullear false the screen
        /// opens but no polling starts here.
        /// </summary>
        public void GoEmergencia(string poliza, string inciso, bool pullear)
        {
            this.restarSecBuscarReporte();
            prefManager = new PrefManager(this);
            prefManager.setSeguirAjustador(poliza,inciso);
            Intent it = new Intent(this, typeof(EmergenciaPantallaBloque));
            it.PutExtra("titulo", Pantalla_title);
            it.PutExtra("mensaje", Pantalla_mensaje);
            StartActivity(it);
            if (pullear)
            {
                this.emergenciaVentana(poliza, inciso);
            }
        }

        /// <summary>
        /// Backdates lastPetReporte by exactly secBuscarReporte, so the next elapsed &gt;= interval
        /// test succeeds.
        /// </summary>
        public void restarSecBuscarReporte()
        {
            lastPetReporte = DateTime.Now.Subtract(TimeSpan.FromSeconds(secBuscarReporte));
        }

        public string Ajustador_mensaje
        {
            get { return this.ajustador_mensaje; }
            set { this.ajustador_mensaje = value; }
        }

        public double Ajustador_metros
        {
            get { return this.ajustador_metros; }
            set { this.ajustador_metros = value; }
        }

        public string Pantalla_title
        {
            get { return this.pantalla_title; }
            set { this.pantalla_title = value; }
        }

        public string Pantalla_mensaje
        {
            get { return this.pantalla_mensaje; }
            set { this.pantalla_mensaje = value; }
        }

        /// <summary>
        /// Tracks the ajustador named by the claim's claveAjustador. Each pass centres the map on
        /// the user after 500 ms, then continues only if the pair is still followed and
        /// secSeguirAjustador seconds have passed since the last position request. Callers backdate
        /// lastPetAjustador first, and a call made after the 60 s retry wait also passes, because
        /// the stamp was taken before the request and the wait.
        /// </summary>
        public async void buscarAjustador(string poliza, string inciso, Siniestro sinestro)
        {
            this.mapaEm.iniciar();
            await Task.Delay(500);
            this.mapaEm.posicionUsuario();
            prefManager = new PrefManager(this);
            prefSeguirAjustador = new List<string>(prefManager.getSeguirAjustador().Split(','));
            if (!((((poliza == prefSeguirAjustador[0]) && (inciso == prefSeguirAjustador[1])) && ((DateTime.Now.Subtract(lastPetAjustador).TotalSeconds >= secSeguirAjustador)))))
            {
                return;
            }
            lastPetAjustador = DateTime.Now;
            try
            {
                // When countBuscarajustador is 1 the pass does nothing and schedules no further
                // call.
                if (this.countBuscarajustador == 0)
                {
                    System.GC.Collect();
                    // Until a first position arrives, the waiting view stands in for the map.
                    if (this.encontroAjustador == 0)
                    {
                        EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Visible;
                        EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Gone;
                        this.mapaEm.limiparMapar();
                        await Task.Delay(100);
                        this.mapaEm.posicionUsuario();
                    }
                    ISeguirAjustador segAjustadorSvc = new SeguirAjustador();
                    // Sends the user's position along with the ajustador key; the tiempo in the
                    // reply fills the arrival text.
                    UbicacionAjustador ubicacionAjustador = await segAjustadorSvc.seguirAjustador(sinestro.claveAjustador, this.mapaEm.getLatitudeUsuario(), this.mapaEm.getLongitudeUsuario());
                    EmergenciaReporteTextViewLlegada.Text = ubicacionAjustador.tiempo;
                    existaUnaPosicion = 1;
                    encontroAjustador = 1;
                    EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Gone;
                    EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Visible;
                    // Coordinates are parsed with the invariant culture, so the result does not
                    // depend on the culture OnCreate installed. A true result from addMarker,
                    // given the screen width and Ajustador_metros, counts as arrival: polling
                    // stops, and accepting the dialog slides the panel down. A false result
                    // schedules another pass after secSeguirAjustador.
                    if (this.mapaEm.addMarker(Double.Parse(ubicacionAjustador.latitud, System.Globalization.CultureInfo.InvariantCulture), Double.Parse(ubicacionAjustador.longitud, System.Globalization.CultureInfo.InvariantCulture), this.disWidth, this.Ajustador_metros))
                    {
                        this.countBuscarajustador = 1;
                        AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                        alert.SetTitle(RecursosApp.Informacion);
                        alert.SetMessage(this.Ajustador_mensaje);
                        alert.SetCancelable(false);
                        alert.SetPositiveButton(RecursosApp.Aceptar, (senderAlert, eAlert) =>
                        {
                            int mF = this.disHeight + 1;
                            SlideToDown(mF);
                        });
                        alert.Show();
                    }
                    else
                    {
                        await Task.Delay(TimeSpan.FromSeconds(secSeguirAjustador));
                        buscarAjustador(poliza, inciso, sinestro);
                    }

                }
            }
            catch (SeguirAjustadorException e)
            {
                // Tracking failed: the panel closes and the open claim is read again. If that read
                // fails, the flow ends here; otherwise the panel is refilled and reopened with a
                // new tracking loop. SlideToDown has just cleared statusVentana, so the reopen
                // branch runs.
                int mF = this.disHeight + 1;
                SlideToDown(mF);
                IPolizaDetalle polizaDetalleSvc = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                Siniestro sinestroNuevo;
                try
                {
                    sinestroNuevo = await polizaDetalleSvc.consultaSiniestroAbierto(poliza, inciso);
                }
                catch (Exception)
                {
                    return;
                }
                this.mapaEm.limiparMapar();
                await Task.Delay(100);
                this.mapaEm.posicionUsuario();
                this.EmergenciaReporte(sinestroNuevo);
                if (!this.statusVentana)
                {
                    this.SlideToAbove();
                    lastPetAjustador = DateTime.Now.Subtract(TimeSpan.FromSeconds(secSeguirAjustador));
                    this.buscarAjustador(poliza, inciso, sinestroNuevo);
                }
            }
            catch (ReporteAbiertoException e)
            {
                // No open report: shows a dialog whose accept closes the panel, and polling ends.
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetTitle(RecursosApp.Informacion);
                alert.SetMessage(e.Message);
                alert.SetCancelable(false);
                alert.SetPositiveButton("Aceptar", (senderAlert, eAlert) =>
                {
                    int mF = this.disHeight + 1;
                    SlideToDown(mF);

                });
                alert.Show();
            }
            catch (ServiceException e)
            {
                // If no position has been seen yet, the service message is shown and, after one
                // interval, the search passes to buscarReporteAbierto, which reads the open claim
                // again. If a position has been seen, the waiting view comes back and tracking
                // retries after one interval.
                if (this.existaUnaPosicion == 0)
                {
                    EmergenciaReporteTextMapaEsperando.Text = e.Message;
                    await Task.Delay(TimeSpan.FromSeconds(secSeguirAjustador));
                    buscarReporteAbierto(poliza, inciso, sinestro);
                }
                else
                {
                    EmergenciaReporteTextMapaEsperando.Text = e.Message;
                    EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Visible;
                    EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Gone;
                    this.mapaEm.limiparMapar();
                    await Task.Delay(100);
                    this.mapaEm.posicionUsuario();
                    await Task.Delay(TimeSpan.FromSeconds(secSeguirAjustador));
                    buscarAjustador(poliza, inciso, sinestro);
                }
            }
            catch (Exception e)
            {
                // Any other failure retries after one interval.
                await Task.Delay(TimeSpan.FromSeconds(secSeguirAjustador));
                this.buscarAjustador(poliza, inciso, sinestro);
            }
        }

        /// <summary>
        /// Reads the open claim again, checked like the other report polls against the followed
        /// pair and secBuscarReporte. While claveAjustador equals "00000" it keeps the waiting view
        /// and tries again after one interval. Otherwise it fills the key, name and report number
        /// and resumes buscarAjustador.
        /// </summary>
        public async void buscarReporteAbierto(string poliza, string inciso, Siniestro siniestro)
        {
            prefSeguirAjustador = new List<string>(prefManager.getSeguirAjustador().Split(','));
            if (!((((poliza == prefSeguirAjustador[0]) && (inciso == prefSeguirAjustador[1])) && ((DateTime.Now.Subtract(lastPetReporte).TotalSeconds >= secBuscarReporte)))))
            {
                return;
            }
            lastPetReporte = DateTime.Now;
            try
            {
                IPolizaDetalle polizaDetalleSvc = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                Siniestro sinestro = await polizaDetalleSvc.consultaSiniestroAbierto(poliza, inciso);
                if (sinestro.claveAjustador.Equals("00000"))
                {
                    EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Visible;
                    EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Gone;

                    await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                    buscarReporteAbierto(poliza, inciso, sinestro);
                    return;
                }
                EmergenciaReporteTextViewClave.Text = sinestro.claveAjustador;
                EmergenciaReporteTextViewAjustador.Text = sinestro.asignado;
                EmergenciaReporteTextViewReporte.Text = sinestro.numReporte;
                EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Gone;
                EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Visible;
                this.buscarAjustador(poliza, inciso, sinestro);
            }
            catch (ReporteAbiertoException e)
            {
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetTitle(RecursosApp.Informacion);
                alert.SetMessage(e.Message);
                alert.SetCancelable(false);
                alert.SetPositiveButton(RecursosApp.Aceptar, (senderAlert, eAlert) =>
                {
                    int mF = this.disHeight + 1;
                    SlideToDown(mF);
                });
                alert.Show();
            }
            catch (ServiceException e)
            {
                await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                this.buscarReporteAbierto(poliza, inciso, siniestro);
            }
            catch (Exception e)
            {
                await Task.Delay(TimeSpan.FromSeconds(secBuscarReporte));
                buscarReporteAbierto(poliza, inciso, siniestro);
            }
        }

        /// <summary>
        /// Looks up the panel views on each call and shows the map area in place of the waiting
        /// view. It fills the key, assigned name and report number from the claim. The phone text
        /// and the number dialled on tap are fixed values, not taken from the claim.
        /// </summary>
        public void EmergenciaReporte(Siniestro sinestro)
        {

            EmergenciaReporteTextViewClave = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewClave);
            EmergenciaReporteTextViewTituloProcurador = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewTituloProcurador);
            EmergenciaReporteTextViewAjustador = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewAjustador);
            EmergenciaReporteTextViewTelefono = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewtelefono);
            EmergenciaReporteTextViewReporte = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewReporte);
            EmergenciaReporteRelativeLayoutMapaEsperando = FindViewById<RelativeLayout>(Resource.Id.EmergenciaReporteRelativeLayoutMapaEsperando);
            EmergenciaReporteLinearMapFragment = FindViewById<LinearLayout>(Resource.Id.EmergenciaReporteLinearMapFragment);
            EmergenciaReporteTextMapaEsperando = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextMapaEsperando);
            EmergenciaReporteTextViewLlegada = FindViewById<TextView>(Resource.Id.EmergenciaReporteTextViewLlegada);
            EmergenciaReporteRelativeLayoutMapaEsperando.Visibility = ViewStates.Gone;
            EmergenciaReporteLinearMapFragment.Visibility = ViewStates.Visible;

            ImageButton btn = FindViewById<ImageButton>(Resource.Id.btn_close);

            // Closing from this button uses the same disHeight + 1 offset as the other callers of
            // SlideToDown.
            btn.Click += (sender, e) =>
            {
                int mF = this.disHeight + 1;
                SlideToDown(mF);

            };

            EmergenciaReporteTextViewClave.Text = sinestro.claveAjustador;
            EmergenciaReporteTextViewAjustador.Text = sinestro.asignado;
            EmergenciaReporteTextViewTelefono.Text = "(01) 5550100";
            EmergenciaReporteTextViewReporte.Text = sinestro.numReporte;

            EmergenciaReporteTextViewTelefono.Click += (sender, e) =>
            {
                StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:015550100")));
            };

        }
        /// <summary>
        /// Passes the key to the base handling but always returns false, reporting the event as not
        /// handled.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            base.OnKeyDown(keyCode, e);
            return false;
        }
        /// <summary>
        /// While isLoadingApp is set, every permission result, whatever its request code, triggers
        /// validaciones.getPermissiongGPSCode.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (this.isLoadingApp)
            {
                int grant = requestCode;
                validaciones.getPermissiongGPSCode();
            }
        }

        /// <summary>
        /// Receiver registered in OnCreate. On ACTION_PUSH it takes the policy and inciso from the
        /// "acme2" and "acme3" extras and opens the panel through pushEmergenciaVenatana on the
        /// activity it was built with.
        /// </summary>
        public class MainBroadcast : BroadcastReceiver
        {
            MainActivity activity;

            public MainBroadcast(MainActivity activity)
            {
                this.activity = activity;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action.Equals(MainActivity.ACTION_PUSH))
                {
                    string poliza = intent.GetStringExtra("acme2");
                    string inciso = intent.GetStringExtra("acme3");
                    activity.pushEmergenciaVenatana(poliza, inciso);
                }
            }
        }
    }
}
