/*
 * Runs the onboarding carousel: a ViewPager of three language-aware slide fragments, a row of dot
 * indicators, and skip and next buttons. OnCreate picks a language code from PrefManager, or from
 * the device locale when that returns 0, and hands it to each slide through its Arguments bundle.
 * The activity listens to its own pager, so OnPageSelected redraws the dots and restyles the
 * buttons on each page change. Skip, or next on the last page, calls launchHomeScreen. That method
 * clears the first-launch flag and, when the screen was opened from the splash, starts
 * SplashLoading and MainActivity and sends the close broadcast, then finishes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using System;
using System.Threading.Tasks;
using static AndroidX.ViewPager.Widget.ViewPager;

namespace DormeVel.Droid
{
    [Activity(Label = "WelcomeActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WelcomeActivity : AppCompatActivity, AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener
    {
        //Controls
        private AndroidX.ViewPager.Widget.ViewPager viewPager;
        /// <summary>
        /// Container for the dot indicators; addBottomDots clears and refills it.
        /// </summary>
        private LinearLayout dotsLayout;
        /// <summary>
        /// One TextView per slide, rebuilt by addBottomDots on every page change.
        /// </summary>
        private TextView[] dots;
        private Button btnSkip, btnNext;
        /// <summary>
        /// Created in OnCreate; supplies the first-launch flag and the stored language code.
        /// </summary>
        public PrefManager prefManager;
        /// <summary>
        /// Holds the "From" extra of the launching Intent. Only the value "splashActivity" changes
        /// behavior, both in OnCreate and in launchHomeScreen.
        /// </summary>
        string activityFrom;

        /// <summary>
        /// The slides in pager order. Its Length sets the adapter's Count, the number of dots and
        /// which position counts as the last page.
        /// </summary>
        AndroidX.Fragment.App.Fragment[] fragments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //Recuperamos valor desde cuales clase viene
            activityFrom = Intent.GetStringExtra("From");

            // Checking for first time launch - before calling SetContentView()
            prefManager = new PrefManager(this);
            //Metodo para ver cuando se lanza por primera vez nuestra primera pantalla o ya no.
            if (!prefManager.isFirstTimeLaunch() & activityFrom == "splashActivity")
            {
                // This runs when the slides were already completed and the launch came from the
                // splash. The single & evaluates both operands. Finish only asks for the activity
                // to close, and the rest of OnCreate still runs.
                Finish();
            }
            SetContentView(Resource.Layout.activity_welcome);

            //Controls
            viewPager = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.view_pager);
            dotsLayout = FindViewById<LinearLayout>(Resource.Id.layoutDots);
            btnSkip = FindViewById<Button>(Resource.Id.btn_skip);
            //Obtenemos el idioma principal
            int id_idioma = prefManager.getIdioma();
            //Si es la primera vez que se carga Idioma = 0
            if (id_idioma == 0)
            {
                // Locale.ToString has the form language_COUNTRY, so "es_MX" splits into "es" and
                // "MX", and only the language part is mapped. For example, "en_US" gives 2, and
                // "fr_FR" matches no case in codigo_idioma and stays 0.
                string[] lan_estado = Resources.Configuration.Locale.ToString().Split('_');
                id_idioma = codigo_idioma(lan_estado[0]);
            }
            //Configuramos los lenguajes Principales.
            switch (id_idioma)
            {
                //Español
                case 1:
                    btnSkip.SetText(Resource.String.btnIrMenu);
                    break;
                //Ingles
                case 2:
                    btnSkip.SetText(Resource.String.btnIrMenuEN);
                    break;
                //Japon
                case 3:
                    btnSkip.SetText(Resource.String.btnIrMenuJP);
                    break;
                //Corea
                case 4:
                    btnSkip.SetText(Resource.String.btnIrMenuKR);
                    break;
                //Por defaul
                case 0:
                    // Code 0, meaning a language outside the four handled, uses the Spanish text.
                    // A stored value outside 0 to 4 matches no case and leaves the button with its
                    // layout text.
                    btnSkip.SetText(Resource.String.btnIrMenu);
                    break;
            }
            btnNext = FindViewById<Button>(Resource.Id.btn_next);

            // Every slide gets the same language code. The pager shows these three in this order.
            fragments = new AndroidX.Fragment.App.Fragment[]
            {
                new WelcomeSlide1(id_idioma),
                new WelcomeSlide2(id_idioma),
                new WelcomeSlide3(id_idioma)
            };

            // adding bottom dots
            addBottomDots(0);
            // The adapter serves the fragments from the array built above.
            viewPager.Adapter = new WelcomePageAdapter(this.SupportFragmentManager, fragments);
            // The listener reports page changes, not the starting page, which is why
            // addBottomDots(0) runs before this.
            viewPager.AddOnPageChangeListener(this);

            // Both buttons are disabled first, so a repeated tap on either one cannot call
            // launchHomeScreen a second time.
            btnSkip.Click += (sender, e) => {
                //Deshabilitamos de inmediato los botones para poder evitar efecto colateral
                btnSkip.Enabled = false;
                btnSkip.Clickable = false;
                btnNext.Enabled = false;
                btnNext.Clickable = false;
                //Cargamos el metodo para continuar a las otras pantallas
                launchHomeScreen();

            };
            btnNext.Click += (sender, e) =>
            {
                // checking for next if not move forward
                int current = getItem(+1);
                // getItem(+1) is the index one past the current page. With three slides, on page 1
                // it gives 2 and the pager scrolls with animation. On page 2 it gives 3, which is
                // not less than 3, so both buttons are disabled and the home flow starts.
                if (current < fragments.Length)
                {
                    viewPager.SetCurrentItem(current, true);
                }
                else
                {
                    btnNext.Enabled = false;
                    btnNext.Clickable = false;
                    btnSkip.Enabled = false;
                    btnSkip.Clickable = false;
                    launchHomeScreen();
                }
            };
        }
        //Metodo para Obtener el codigo del idioma.
        private int codigo_idioma(string idioma)
        {
            // Maps a locale's language part to the app's codes: es to 1, en to 2, ja to 3, ko to
            // 4. Any other string, including an empty one, returns 0.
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
            }
            return id_idioma;
        }
        //View pager adapter
        public class WelcomePageAdapter : FragmentPagerAdapter
        {
            /// <summary>
            /// FragmentPagerAdapter over a fixed array. Count is the array length, and GetItem
            /// hands back the instance already stored at that index instead of creating a new
            /// fragment.
            /// </summary>
            readonly AndroidX.Fragment.App.Fragment[] fragments;

            public WelcomePageAdapter(AndroidX.Fragment.App.FragmentManager fm, AndroidX.Fragment.App.Fragment[] fragments) : base(fm)
            {
                this.fragments = fragments;
            }

            public override int Count
            {
                get
                {
                    return fragments.Length;
                }
            }

            public override AndroidX.Fragment.App.Fragment GetItem(int position)
            {
                return fragments[position];
            }
        }

        //Metodos para mostrar los puntos de posiciones.
        private void addBottomDots(int currentPage)
        {
            // The dot row is rebuilt from scratch on every call. The old views are removed, one
            // dark gray bullet is added per slide, and then the current page's bullet gets its own
            // color.
            dots = new TextView[fragments.Length];

            // Indexed by page number. With three slides only the first three colors are ever used;
            // for example, page 2 takes the third entry.
            Android.Graphics.Color[] colorsActive = new Android.Graphics.Color[] {
                Android.Graphics.Color.ParseColor("#46ADB5"),
                Android.Graphics.Color.ParseColor("#EBECEC"),
                Android.Graphics.Color.ParseColor("#B246A5"),
                Android.Graphics.Color.ParseColor("#46ADB5"),
                Android.Graphics.Color.ParseColor("#EBECEC")
            };

            dotsLayout.RemoveAllViews();
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i] = new TextView(this);
                // Html.FromHtml turns the entity into a bullet character, which is then used as
                // plain text.
                dots[i].Text = Html.FromHtml("&#8226;").ToString();
                dots[i].TextSize = 35;
                dots[i].SetTextColor(Android.Graphics.Color.DarkGray);
                dotsLayout.AddView(dots[i]);
            }

            // Skips coloring when there are no slides. currentPage must be a valid index into both
            // dots and colorsActive; the initial call with 0 and the positions reported by
            // OnPageSelected provide one.
            if (dots.Length > 0)
            {
                dots[currentPage].SetTextColor(colorsActive[currentPage]);
            }

        }

        // Simple View Pager Adapter
        public class MyViewPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
        {
            /// <summary>
            /// PagerAdapter over layout resource ids. Each page is a view inflated from
            /// layouts[position], and that view is itself the page key. This is why
            /// IsViewFromObject compares by reference and DestroyItem casts the key back to a View
            /// to remove it.
            /// </summary>
            LayoutInflater layoutInflater;
            readonly int[] layouts;

            public MyViewPagerAdapter(int[] layouts)
            {
                this.layouts = layouts;
            }

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                // The inflater is taken from the application context and fetched again for every
                // page.
                layoutInflater = Application.Context.GetSystemService(LayoutInflaterService) as LayoutInflater;
                View view = layoutInflater.Inflate(layouts[position], container, false);
                // The adapter has to add the inflated view to the container itself; attachToRoot
                // is false in the Inflate call above.
                container.AddView(view);
                return view;
            }

            public override int Count
            {
                get
                {
                    return layouts.Length;
                }
            }

            public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
            {
                return view == objectValue;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
            {
                View view = (View)objectValue;
                container.RemoveView(view);
            }
        }
        //Metodos para obtener lo siguiete y anterior.
        private int getItem(int i)
        {
            // Adds an offset to the pager's current index. The next button calls it with +1, so on
            // the last page the result equals fragments.Length.
            return viewPager.CurrentItem + i;
        }
        private async void launchHomeScreen()
        {
            // Cleared first, so a later launch from the splash closes this screen through the
            // check in OnCreate.
            prefManager.setFirstTimeLaunch(false);
            // Only the splash path starts other activities. When the screen was opened from
            // anywhere else, it just finishes.
            if (activityFrom == "splashActivity")
            {
                var intent_splach = new Intent(this, typeof(SplashLoading));
                StartActivity(intent_splach);

                // SplashLoading is started first. MainActivity is requested inside StartMain, and
                // the broadcast with SplashLoading.ACTION_CLOSE as its action is sent only after
                // that task completes.
                await StartMain();
                var intent = new Intent(SplashLoading.ACTION_CLOSE);
                SendBroadcast(intent);


            }
            // Reached on both paths, so the welcome screen always closes after skip or the last
            // next.
            Finish();

        }
        /// <summary>
        /// Starts MainActivity from a task created with Task.Factory.StartNew. Awaiting the
        /// returned Task waits until StartActivity has been called.
        /// </summary>
        public Task StartMain()
        {
            return Task.Factory.StartNew(() =>
            {
                Intent mainActivity = new Intent(this, typeof(MainActivity));
                StartActivity(mainActivity);
            });
        }
        /// <summary>
        /// Forces a garbage collection after the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GC.Collect();
        }
        //Carga la info individual de cada slide.
        public class WelcomeSlide1 : AndroidX.Fragment.App.Fragment
        {
            /// <summary>
            /// Inflated view kept across OnCreateView calls. It is inflated only the first time and
            /// the same instance is returned afterwards, while the image and texts are set again on
            /// every call.
            /// </summary>
            Android.Views.View view;
            int id_idioma;
            /// <summary>
            /// Parameterless constructor used when the system recreates the fragment; the language
            /// code then comes back through Arguments.
            /// </summary>
            public WelcomeSlide1()
            {
            }
            public WelcomeSlide1(int idioma)
            {
                id_idioma = idioma;
                // The code is also stored in Arguments so that it survives recreation through the
                // empty constructor, where the field stays 0.
                Arguments = new Bundle();
                Arguments.PutInt("id_idioma", idioma);
            }
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {

                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.welcome_slide1_layout, container, false);
                }

                // Passes 250 and 250 as the target size to ResizeImage for the slide's drawable.
                var bitmap = new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.welcome_1_dormevel, 250, 250);
                ImageView ivIcon = (ImageView)view.FindViewById(Resource.Id.icon);
                ivIcon.SetImageBitmap(bitmap);
                TextView primeraL = (TextView)view.FindViewById(Resource.Id.lblTitle);
                // The switch below reads the code from Arguments first and falls back to the
                // field. Codes 1 to 4 pick a language; 0 or any other value matches no case and
                // keeps the texts defined in the layout.
                TextView segundaL = (TextView)view.FindViewById(Resource.Id.lblDescription);
                //Cargamos lenguajes
                switch (Arguments?.GetInt("id_idioma", id_idioma) ?? id_idioma)
                {
                    //Español
                    case 1:
                        primeraL.SetText(Resource.String.s1lbl1);
                        segundaL.SetText(Resource.String.s1lbl2);
                        break;
                    //Ingles
                    case 2:
                        primeraL.SetText(Resource.String.s1lbl1EN);
                        segundaL.SetText(Resource.String.s1lbl2EN);
                        break;
                    //Japon
                    case 3:
                        primeraL.SetText(Resource.String.s1lbl1JP);
                        segundaL.SetText(Resource.String.s1lbl2JP);
                        break;
                    //Corea
                    case 4:
                        primeraL.SetText(Resource.String.s1lbl1KR);
                        segundaL.SetText(Resource.String.s1lbl2KR);
                        break;
                }

                return view;
            }

        }
        //Carga la info individual de cada slide.
        public class WelcomeSlide2 : AndroidX.Fragment.App.Fragment
        {
            /// <summary>
            /// Same pattern as WelcomeSlide1, with the second slide's layout, image and strings and
            /// a third text line, lblDescription2.
            /// </summary>
            Android.Views.View view;
            readonly int id_idioma;
            public WelcomeSlide2()
            {
            }
            public WelcomeSlide2(int idioma)
            {
                id_idioma = idioma;
                Arguments = new Bundle();
                Arguments.PutInt("id_idioma", idioma);
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                
                // As in the first slide, the view is inflated once and reused on later calls.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.welcome_slide2_layout, container, false);
                }
                var bitmap = new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.welcome_2_dormevel, 250, 250);
                ImageView ivIcon = (ImageView)view.FindViewById(Resource.Id.icon);
                ivIcon.SetImageBitmap(bitmap);
                TextView primeraL = (TextView)view.FindViewById(Resource.Id.lblTitle);
                TextView segundaL = (TextView)view.FindViewById(Resource.Id.lblDescription);
                // A language code outside 1 to 4 leaves all three texts as the layout defines
                // them.
                TextView tercerL = (TextView)view.FindViewById(Resource.Id.lblDescription2);
                //Cargamos Lenguajes
                switch (Arguments?.GetInt("id_idioma", id_idioma) ?? id_idioma)
                {
                    //Español
                    case 1:
                        primeraL.SetText(Resource.String.s2lbl1);
                        segundaL.SetText(Resource.String.s2lbl2);
                        tercerL.SetText(Resource.String.s2lbl3);
                        break;
                    //Ingles
                    case 2:
                        primeraL.SetText(Resource.String.s2lbl1EN);
                        segundaL.SetText(Resource.String.s2lbl2EN);
                        tercerL.SetText(Resource.String.s2lbl3EN);
                        break;
                    //Japon
                    case 3:
                        primeraL.SetText(Resource.String.s2lbl1JP);
                        segundaL.SetText(Resource.String.s2lbl2JP);
                        tercerL.SetText(Resource.String.s2lbl3JP);
                        break;
                    //Corea
                    case 4:
                        primeraL.SetText(Resource.String.s2lbl1KR);
                        segundaL.SetText(Resource.String.s2lbl2KR);
                        tercerL.SetText(Resource.String.s2lbl3KR);
                        break;
                }
                return view;
            }
        }

        //Carga la info individual de cada slide.
        public class WelcomeSlide3 : AndroidX.Fragment.App.Fragment
        {
            /// <summary>
            /// Same pattern as WelcomeSlide1, but only a title text is set per language.
            /// </summary>
            Android.Views.View view;
            readonly int id_idioma;
            public WelcomeSlide3()
            {
            }
            public WelcomeSlide3(int idioma)
            {
                id_idioma = idioma;
                Arguments = new Bundle();
                Arguments.PutInt("id_idioma", idioma);
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
               
                // Inflated once and reused on later calls, like the other slides.
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.welcome_slide3_layout, container, false);
                }
                var bitmap = new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.welcome_3_dormevel, 250, 250);
                ImageView ivIcon = (ImageView)view.FindViewById(Resource.Id.icon);
                ivIcon.SetImageBitmap(bitmap);
                TextView titulo = (TextView)view.FindViewById(Resource.Id.lblTitle);
                //Cargamos Lenguajes
                switch (Arguments?.GetInt("id_idioma", id_idioma) ?? id_idioma)
                {
                    //Español
                    case 1:
                        titulo.SetText(Resource.String.s3lbl1);
                        break;
                    //Ingles
                    case 2:
                        titulo.SetText(Resource.String.s3lbl1EN);
                        break;
                    //Japon
                    case 3:
                        titulo.SetText(Resource.String.s3lbl1JP);
                        break;
                    //Corea
                    case 4:
                        titulo.SetText(Resource.String.s3lbl1KR);
                        break;
                }
                return view;
            }

        }
        //Carga la info individual de cada slide.
        public class WelcomeSlide4 : AndroidX.Fragment.App.Fragment
        {
            /// <summary>
            /// Same pattern as WelcomeSlide1, using the fourth slide's layout, image and strings.
            /// </summary>
            Android.Views.View view;
            readonly int id_idioma;
            public WelcomeSlide4()
            {
            }
            public WelcomeSlide4(int idioma)
            {
                id_idioma = idioma;
                Arguments = new Bundle();
                Arguments.PutInt("id_idioma", idioma);
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.welcome_slide4_layout, container, false);
                }
                var bitmap = new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.welcome_4_dormevel, 250, 250);
                ImageView ivIcon = (ImageView)view.FindViewById(Resource.Id.icon);
                ivIcon.SetImageBitmap(bitmap);
                TextView primeraL = (TextView)view.FindViewById(Resource.Id.lblTitle);
                TextView segundaL = (TextView)view.FindViewById(Resource.Id.lblDescription);
                //Cargamos Lenguajes
                switch (Arguments?.GetInt("id_idioma", id_idioma) ?? id_idioma)
                {
                    //Español
                    case 1:
                        primeraL.SetText(Resource.String.s4lbl1);
                        segundaL.SetText(Resource.String.s4lbl2);
                        break;
                    //Ingles
                    case 2:
                        primeraL.SetText(Resource.String.s4lbl1EN);
                        segundaL.SetText(Resource.String.s4lbl2EN);
                        break;
                    //Japon
                    case 3:
                        primeraL.SetText(Resource.String.s4lbl1JP);
                        segundaL.SetText(Resource.String.s4lbl2JP);
                        break;
                    //Corea
                    case 4:
                        primeraL.SetText(Resource.String.s4lbl1KR);
                        segundaL.SetText(Resource.String.s4lbl2KR);
                        break;
                }
                return view;
            }
        }
        //Carga la info individual de cada slide.
        public class WelcomeSlide5 : AndroidX.Fragment.App.Fragment
        {
            /// <summary>
            /// Same pattern as WelcomeSlide1, using the fifth slide's layout, image and title
            /// strings.
            /// </summary>
            Android.Views.View view;
            readonly int id_idioma;
            public WelcomeSlide5()
            {
            }
            public WelcomeSlide5(int idioma)
            {
                id_idioma = idioma;
                Arguments = new Bundle();
                Arguments.PutInt("id_idioma", idioma);
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {

                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.welcome_slide5_layout, container, false);
                }
                var bitmap = new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.welcome_5_dormevel, 250, 250);
                ImageView ivIcon = (ImageView)view.FindViewById(Resource.Id.icon);
                ivIcon.SetImageBitmap(bitmap);
                TextView primeraL = (TextView)view.FindViewById(Resource.Id.lblTitle);
                TextView segundaL = (TextView)view.FindViewById(Resource.Id.lblDescription);
                //Cargamos Lenguajes
                switch (Arguments?.GetInt("id_idioma", id_idioma) ?? id_idioma)
                {
                    //Español
                    case 1:
                        primeraL.SetText(Resource.String.s5lbl1);
                        segundaL.SetText(Resource.String.s1lbl2);
                        break;
                    //Ingles
                    case 2:
                        primeraL.SetText(Resource.String.s5lbl1EN);
                        segundaL.SetText(Resource.String.s1lbl2EN);
                        break;
                    //Japon
                    case 3:
                        primeraL.SetText(Resource.String.s5lbl1JP);
                        segundaL.SetText(Resource.String.s1lbl2JP);
                        break;
                    //Corea
                    case 4:
                        primeraL.SetText(Resource.String.s5lbl1KR);
                        segundaL.SetText(Resource.String.s1lbl2KR);
                        break;
                }
                return view;
            }
        }
        /// <summary>
        /// Required by IOnPageChangeListener. Scroll state and offsets are ignored; only
        /// OnPageSelected reacts to the pager.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// Runs on each page change and redraws the dots for the new position. On the last page it
        /// hides skip and shows the Ir text at size 16. On every other page it shows skip and a
        /// "&gt;" at size 20, so going back from the last page restores both. With three slides,
        /// positions 1 and 2 get grey button text and position 0 gets white.
        /// </summary>
        public void OnPageSelected(int position)
        {
            addBottomDots(position);
            if (position == fragments.Length - 1)
            {
                //Cambiamos el texto en el boton y ponemos normal "Ir".
                btnNext.Text = ResX.RecursosApp.Ir;
                btnSkip.Visibility = ViewStates.Gone;
                btnNext.TextSize = 16;
            }
            else
            {
                btnNext.Text = ">";
                btnNext.TextSize = 20;
                btnSkip.Visibility = ViewStates.Visible;
            }

            //Cambiamos los colores en los botones.
            if (position == 1 || position == fragments.Length - 1)
            {
                btnNext.SetTextColor(Color.ParseColor("#8F8F8F"));
                btnSkip.SetTextColor(Color.ParseColor("#8F8F8F"));
            }
            else
            {
                btnNext.SetTextColor(Color.ParseColor("#FFFFFF"));
                btnSkip.SetTextColor(Color.ParseColor("#FFFFFF"));
            }


        }
    }
}
