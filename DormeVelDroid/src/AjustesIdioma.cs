/*
 * Lets the user choose the app language from a single-choice list and applies it when Save is
 * pressed. OnCreate works out the current language, from the saved preference or else from the
 * thread culture, and checks the matching row. A row click stores a code in idioma. cambiar_idioma
 * compares that code with the thread culture's language. When they differ, it sets the .NET and
 * Java locales, saves the preference, rebuilds the question catalog and restarts the home screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Views.InputMethods;
using DormeVel.Servicios;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Java.Util;
using System.Globalization;
using DormeVel.ResX;
using Newtonsoft.Json;
using Google.Android.Material.Navigation;

namespace DormeVel.Droid
{
    /// <summary>
    /// Portrait-only activity with an empty label; its title is set from the localized resources in
    /// OnCreate.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AjustesIdioma : AppCompatActivity
    {

        private RelativeLayout main_screen;
        private PrefManager prefManager;
        private ImageView[] buttons;
        /// <summary>
        /// Language code chosen on this screen, read by cambiar_idioma when Save is pressed.
        /// </summary>
        private int idioma;


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the reference to the root layout and forces a collection once the activity is
            // gone.
            main_screen = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {          
            prefManager = new PrefManager(this);
            //Permite saber el codigo de la vista de la cual proviene
            int vista = this.Intent.GetIntExtra("vista", 0);

            // The title comes from RecursosApp, so it shows in whatever culture those resources
            // currently use.
            this.Title = DormeVel.ResX.RecursosApp.ConfiguraLenguaje;
            base.OnCreate(savedInstanceState);
            // Takes the language part of the current culture name, for example "es-MX" gives "es".
            string[] sepLang = System.Threading.Thread.CurrentThread.CurrentCulture.ToString().Split('-');
            // Aqui se fija el layout que corresponde a esa pantalla.
            SetContentView(Resource.Layout.activity_ajustes_idioma);
            
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            this.main_screen = FindViewById<RelativeLayout>(Resource.Id.main_screen);
            this.main_screen.Visibility = ViewStates.Visible;
            // The toolbar must be installed as the support action bar before SupportActionBar is
            // used on the line that enables the Up arrow.
            SetSupportActionBar(toolbar);
            toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Android.Graphics.Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Android.Graphics.Color.White);
            // Enabling Up makes the arrow arrive as Android.Resource.Id.Home in
            // OnOptionsItemSelected, which closes the screen.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A saved value of 0 means no preference, so the thread culture decides instead. An
            // unrecognized culture also yields 0.
            int localId = prefManager.getIdioma();
            if (localId == 0) localId = obtener_codigo_lenguaje(sepLang[0]);

            int tmp = 0;

            // Sets idioma and tmp, the list row to pre-check. Case 0 makes Spanish the default.
            // Any other value leaves idioma at 0 and row 0 checked, because no PrefManager
            // constant here can equal 0 (switch labels must differ).
            switch (localId)
            {
                case PrefManager.LANGUAGE_ENGLISH:
                    idioma = PrefManager.LANGUAGE_ENGLISH;
                    tmp = 1;
                    break;
                case PrefManager.LANGUAGE_JANPANESE:
                    idioma = PrefManager.LANGUAGE_JANPANESE;
                    tmp = 2;
                    break;
                case PrefManager.LANGUAGE_KOREAN:
                    idioma = PrefManager.LANGUAGE_KOREAN;
                    tmp = 3;
                    break;
                case 0:
                case PrefManager.LANGUAGE_SPANISH:
                    idioma = PrefManager.LANGUAGE_SPANISH;
                    tmp = 0;
                    break;
            }

            List<string> listview = new List<string>() {"Español","English","日本語"};

            var lv = FindViewById<ListView>(Resource.Id.listViewIdiomas);
            lv.ChoiceMode = ChoiceMode.Single;
            // The row position plus one becomes the code compared with the PrefManager constants
            // in cambiar_idioma; for example, row 1 gives 2.
            lv.ItemClick += (sender, e) =>
            {
                System.Console.WriteLine("Presionada fila : " + e.Position.ToString());
                idioma = e.Position + 1;
            };
            lv.Adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItemSingleChoice, listview  );
            // Checks the row found above so the current language appears selected when the screen
            // opens.
            lv.SetItemChecked(tmp, true);
         
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_editsalva_asignacion_guardar, menu);
            if (menu != null)
            {
                // Reuses the shared save menu item, made visible and given the localized "Guardar"
                // title.
                var mnuItem = menu.FindItem(Resource.Id.menu_editsalva_asignacion_guardar);
                mnuItem.SetVisible(true);
                mnuItem.SetTitle(RecursosApp.Guardar);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.Finish();
                    return true;
                case Resource.Id.menu_editsalva_asignacion_guardar:
                    // Save applies the selected language; cambiar_idioma itself navigates to the
                    // home screen.
                    cambiar_idioma();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);

            }
        }

        /// <summary>
        /// Async void because it runs from a menu handler. The comparison is against the thread
        /// culture's language, not the saved preference. For example, with a thread culture of
        /// "en-US" and Spanish selected, the codes differ, so the culture is switched. With equal
        /// codes, it goes straight to the home screen.
        /// </summary>
        private async void cambiar_idioma()
        {
            CultureInfo nueva_cultura = null;
            System.Console.WriteLine("Current culture before : " + System.Threading.Thread.CurrentThread.CurrentCulture);
            System.Console.WriteLine("Local default before : " + Java.Util.Locale.Default);
            System.Console.WriteLine("code language : " + idioma);

            AlertLoading progress = new AlertLoading(this);
            progress.loading();

            string[] sepLang = System.Threading.Thread.CurrentThread.CurrentCulture.ToString().Split('-');
            int localId = obtener_codigo_lenguaje(sepLang[0]);

            if (idioma != localId)
            {
                // Each case sets the .NET culture, the Java default locale (underscore form) and
                // the saved preference to the same language.
                switch (idioma)
                {
                    case PrefManager.LANGUAGE_SPANISH:
                        nueva_cultura = new CultureInfo("es-MX");
                        Java.Util.Locale.Default = new Java.Util.Locale("es_MX");
                        prefManager.setIdioma(PrefManager.LANGUAGE_SPANISH);
                        break;
                    case PrefManager.LANGUAGE_ENGLISH:
                        nueva_cultura = new CultureInfo("en-US");
                        Java.Util.Locale.Default = new Java.Util.Locale("en_US");
                        prefManager.setIdioma(PrefManager.LANGUAGE_ENGLISH);
                        break;
                    case PrefManager.LANGUAGE_JANPANESE:
                        nueva_cultura = new CultureInfo("ja-JP");
                        Java.Util.Locale.Default = new Java.Util.Locale("ja_JP");
                        prefManager.setIdioma(PrefManager.LANGUAGE_JANPANESE);
                        break;
                    case PrefManager.LANGUAGE_KOREAN:
                        nueva_cultura = new CultureInfo("ko-KR");
                        Java.Util.Locale.Default = new Java.Util.Locale("ko_KR");
                        prefManager.setIdioma(PrefManager.LANGUAGE_KOREAN);
                        break;
                    default:
                        break;
                }
                // Both the formatting culture and the UI culture are set, and RecursosApp.Culture
                // too, so resource lookups use the new language from here on.
                System.Threading.Thread.CurrentThread.CurrentCulture = nueva_cultura;
                System.Threading.Thread.CurrentThread.CurrentUICulture = nueva_cultura;
                RecursosApp.Culture = nueva_cultura;
                System.Console.WriteLine("Current resources culture after : " + RecursosApp.Culture);
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                ICatalogos Catalogo = new Catalogos(path);
                // Rebuilds the question catalog kept under the personal folder once the new
                // culture is active.
                await Catalogo.llenarCatalogoPreguntas();
                // Keeps the loading indicator visible for three more seconds before navigating.
                await Task.Delay(3000);
                System.Console.WriteLine("Current culture after : " + System.Threading.Thread.CurrentThread.CurrentCulture);
                System.Console.WriteLine("Local default after : " + Java.Util.Locale.Default);
                // The home screen is started before the loading dialog is dismissed.
                launchHomeScreen();
                await progress.Dismiss();
            } else
            {
                launchHomeScreen();
            }

        }

        private void launchHomeScreen()
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            // ClearTop removes any activities above an existing MainActivity in the task. Finish
            // also closes this screen, so Back does not return to it.
            intent.SetFlags(ActivityFlags.ClearTop);
            this.StartActivity(intent);
            this.Finish();
        }

        private void cambiar_check(Object sender)
        {
            int codigo_lenguaje = Int32.Parse( ((ImageView) sender).Tag.ToString()  );
            for (int i = 0; i < this.buttons.Length; i++)
            {
                if (Int32.Parse(this.buttons[i].Tag.ToString()) == codigo_lenguaje)
                {
                    this.idioma = codigo_lenguaje;
                    this.buttons[i].SetImageResource(DormeVel.Droid.Resource.Drawable.radio_check);
                }
                else
                {
                    this.buttons[i].SetImageResource(DormeVel.Droid.Resource.Drawable.radio_no_check);
                }
            }
        }

        /// <summary>
        /// Maps a two-letter language code to its PrefManager constant and returns 0 for anything
        /// else, for example "fr". Callers treat 0 as unknown.
        /// </summary>
        private int obtener_codigo_lenguaje(string lenguaje)
        {
            int numero_lenguaje = 0;

            switch (lenguaje)
            {
                case "es":
                    numero_lenguaje = PrefManager.LANGUAGE_SPANISH;
                    break;
                case "en":
                    numero_lenguaje = PrefManager.LANGUAGE_ENGLISH;
                    break;
                case "ja":
                    numero_lenguaje = PrefManager.LANGUAGE_JANPANESE;
                    break;
                case "ko":
                    numero_lenguaje = PrefManager.LANGUAGE_KOREAN;
                    break;
                default:
                    break;
            }
            return numero_lenguaje;

        }

        private void boton_espanol_click(object sender, EventArgs e)
        {
            System.Console.WriteLine(">>>>>>>> boton español presionado");
            cambiar_check(sender);
        }

        private void boton_ingles_click(object sender, EventArgs e)
        {
            System.Console.WriteLine(">>>>>>>> boton ingles presionado");
            cambiar_check(sender);
        }

        private void boton_japones_click(object sender, EventArgs e)
        {
            System.Console.WriteLine(">>>>>>>> boton japones presionado");
            cambiar_check(sender);
        }

        private void boton_coreano_click(object sender, EventArgs e)
        {
            System.Console.WriteLine(">>>>>>>> boton coreano presionado");
            cambiar_check(sender);
        }
 

    }

    /// <summary>
    /// Editor-action listener for text fields.
    /// </summary>
    public class KeyboardOnEditAction : Java.Lang.Object, TextView.IOnEditorActionListener
    {


        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            // Both branches return false, so the action is never consumed and the text view's
            // default handling for Enter and other IME actions still runs.
            if (e != null && e.KeyCode == Keycode.Enter)
            {
                return false;
            }
            return false;
        }
    }
}
