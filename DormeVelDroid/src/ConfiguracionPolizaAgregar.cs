/*
 * Screen for registering an insurance policy: the policy number, inciso, alias, last five vehicle
 * serial characters and the driver's names. OnCreate wires the views, prefills the driver's names
 * from the first stored policy and initializes the barcode scanner. AgregaPoliza validates the
 * input, builds a Poliza with the device's Android id and the stored push token, and saves it
 * through PolizaConf while a loading dialog shows. On success it sends the user on to phone
 * registration when AplicacionConf reports no phone. Otherwise it shows an info dialog that closes
 * the screen. A QR scan can fill three of the fields from comma-separated text, and the "accion"
 * intent extra decides whether leaving also broadcasts a reload.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using ZXing.Mobile;
using ZXing;
using ZXing.Net.Mobile.Android;

using DormeVel.ResX;
using DormeVel.Rest.Modelo;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Servicios.Configuracion;
using Result = ZXing.Result;

namespace DormeVel.Droid
{
    /**
     * Clase que permite ver la pantalla de Agregar una poliza.
     */
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfiguracionPolizaAgregar : AndroidX.AppCompat.App.AppCompatActivity
    {
        private TextView AgregarTextQR;
        private EditText AgregarTextPoliza, AgregarTextInciso, AgregarTextAlias, AgregarTextUltimosDigitos, AgregarTextNombre, AgregarTextAPaterno, AgregarTextAMaterno;
        private LinearLayout mainP;
        private ScrollView scrollView;
        /// <summary>
        /// The validation messages are read from resources once, when the activity object is
        /// constructed.
        /// </summary>
        private String agregar_qr = RecursosApp.PolizaAgregaQr;
        private String validacion_poliza = RecursosApp.PolizaValPlz;
        private String validacion_inciso = RecursosApp.PolizaValInciso;
        private String validacion_digitos = RecursosApp.PolizaVal5Digitos;
        private String validacion_alias = RecursosApp.PolizaValAlias;
        /// <summary>
        /// Set in OnCreate from the launching intent's "accion" extra, so it is null when the extra
        /// is absent. FinishAndRefresh compares it with "deducible".
        /// </summary>
        private String accion;
        

        /// <summary>
        /// Drops the reference to the root layout after the base teardown and then forces a garbage
        /// collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mainP = null;
            GC.Collect();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.Title = RecursosApp.AgregarPoliza;
            // The extra is read before base.OnCreate; it only needs Intent, which is already
            // available at this point.
            accion = Intent.GetStringExtra("accion");
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ConfiguracionPlzAgregar);

            //------------------------------------------------------------------------------

            mainP = FindViewById<LinearLayout>(Resource.Id.mainP);
            mainP.Visibility = ViewStates.Visible;

            //------------------------------------------------------------------------------

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetTitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetSubtitleTextColor(Color.ParseColor("#910580"));
            toolbar.SetBackgroundColor(Color.White);
            // The toolbar must be installed as the support action bar before SupportActionBar is
            // used on the next lines, or that property is null.
            SetSupportActionBar(toolbar);

            //------------------------------------------------------------------------------

            // HABILITA BOTON ATRAS
            (SupportActionBar).SetDisplayHomeAsUpEnabled(true);

            //------------------------------------------------------------------------------

            AgregarTextQR = FindViewById<TextView>(Resource.Id.agregar_qr);
            AgregarTextPoliza = FindViewById<EditText>(Resource.Id.agregar_polPoliza);
            AgregarTextInciso = FindViewById<EditText>(Resource.Id.agregar_polInciso);
            AgregarTextAlias = FindViewById<EditText>(Resource.Id.agregar_polAlias);
            AgregarTextNombre = FindViewById<EditText>(Resource.Id.agregar_polNombre);
            AgregarTextAPaterno = FindViewById<EditText>(Resource.Id.agregar_polApellidoP);
            AgregarTextAMaterno = FindViewById<EditText>(Resource.Id.agregar_polApellidoM);
            AgregarTextUltimosDigitos = FindViewById<EditText>(Resource.Id.agregar_polSerie);
            scrollView = FindViewById<ScrollView>(Resource.Id.scrollview);
            var btnAgrega = FindViewById<Button>(Resource.Id.agregar_agregar);

            AgregarTextPoliza.Hint = RecursosApp.Poliza;
            AgregarTextInciso.Hint = RecursosApp.ConfiguracionPlzAgregarInciso;
            AgregarTextAlias.Hint = RecursosApp.AliasAgregarPlz;
            AgregarTextUltimosDigitos.Hint = RecursosApp.SerieVehiculo;
            AgregarTextNombre.Hint = RecursosApp.PolizaNombre;
            AgregarTextAPaterno.Hint = RecursosApp.PolizaApellidoP;
            AgregarTextAMaterno.Hint = RecursosApp.PolizaApellidoM;
            var txt_agregar_ultimo_digitos = FindViewById<TextView>(Resource.Id.txt_agregar_ultimo_digitos);
            txt_agregar_ultimo_digitos.Text = RecursosApp.UltimosDigitos;

            btnAgrega.Text = RecursosApp.Agregar;

            // The QR link starts hidden, but its click handler is still wired, so making it
            // visible is enough to let users scan from it.
            AgregarTextQR.Visibility = ViewStates.Gone;
            AgregarTextQR.Text = agregar_qr;
            AgregarTextQR.Click += (object sender, EventArgs e) =>
            {
                initQr();
            };

            // BOTON AGREGAR
            btnAgrega.Click += (object sender, EventArgs e) =>
            {
                AgregaPoliza();
            };

            // PREDEFINIR DATOS DEL CONDUCTOR.
            PolizaConf pconf = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            var polizasTodas = pconf.obtenerPolizas();
            if (polizasTodas.Count > 0)
            {
                AgregarTextNombre.Text = polizasTodas[0].Nombre;
                AgregarTextAPaterno.Text = polizasTodas[0].APaterno;
                AgregarTextAMaterno.Text = polizasTodas[0].AMaterno;
            }

            // The scanner must be initialized with the Application before initQr can call Scan.
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);
        }

        /// <summary>
        /// Runs in two validation stages before saving. The first stage stops at the first empty
        /// required field. The second stage collects every further failure, showing one dialog
        /// each, and returns only after all of them have run. Being async void, exceptions that
        /// escape it are not observed by the caller, so the try block below handles them all.
        /// </summary>
        public async void AgregaPoliza()
        {
            var PolTextVal = AgregarTextPoliza.Text;
            var IncisoTextVal = AgregarTextInciso.Text;
            var AliasTextVal = AgregarTextAlias.Text;
            var DigitosTextVal = AgregarTextUltimosDigitos.Text;

            // Only one message is shown here, chosen in the order poliza, inciso, alias, digitos.
            // For example, if both inciso and alias are empty, only validacion_inciso appears.
            if (String.IsNullOrEmpty(PolTextVal) ||
                String.IsNullOrEmpty(IncisoTextVal) ||
                String.IsNullOrEmpty(AliasTextVal) ||
                String.IsNullOrEmpty(DigitosTextVal))
            {
                String mensaje = "";
                if (String.IsNullOrEmpty(PolTextVal))
                    mensaje = validacion_poliza;
                else if (String.IsNullOrEmpty(IncisoTextVal))
                    mensaje = validacion_inciso;
                else if (String.IsNullOrEmpty(AliasTextVal))
                    mensaje = validacion_alias;
                else if (String.IsNullOrEmpty(DigitosTextVal))
                    mensaje = validacion_digitos;
                new Alert().Aviso(mensaje, this).Show();
                return;
            }

            // Set by any later failing check. Each failure shows its own dialog, so several can
            // stack up before the return below.
            bool mensajeValidacion = false;

            //El alias solo debe de tener 19 caracteres alfanumericos
            if(AliasTextVal.Length > 19)
            {
                new Alert().Aviso(RecursosApp.MensajeLongitudAlias, this).Show();
                mensajeValidacion = true;
            }

            //Los ultimos digitos debe de tener 5 caracteres alfanumericos
            if (DigitosTextVal.Length != 5)
            {
                // Any length other than exactly five fails here, for example "ABC" or "ABCDEF".
                new Alert().Aviso(RecursosApp.MensajeSerieVehiculo, this).Show();
                mensajeValidacion = true;
            }

            if(DigitosTextVal.Length != 5)
            {
                // This has the same condition as the previous check, so a wrong length shows this
                // message as well, on top of MensajeSerieVehiculo.
                new Alert().Aviso(RecursosApp.PolizaVal5Digitos, this).Show();
                mensajeValidacion = true;
            }

            if (String.IsNullOrEmpty(AgregarTextNombre.Text))
            {
                new Alert().Aviso(RecursosApp.PolizaValNombre, this).Show();
                mensajeValidacion = true;
            }

            // Both surnames are required; if either one is empty, this message is shown once.
            if (String.IsNullOrEmpty(AgregarTextAPaterno.Text) || String.IsNullOrEmpty(AgregarTextAMaterno.Text))
            {
                new Alert().Aviso(RecursosApp.PolizaValApellidos, this).Show();
                mensajeValidacion = true;
            }

            //Existen algunas validaciones que deben de ser verificadas.
            if (mensajeValidacion)
                return;

            string device_id;
            // The Android secure id becomes the policy's Uuid.
            String android_id = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            ISharedPreferences _preferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
            // The push token is read from default shared preferences under "pusk_token". If that
            // key is missing, the token is an empty string.
            device_id = _preferences.GetString("pusk_token", "");

            Poliza poliza = new Poliza();
            poliza.Numero = PolTextVal;
            poliza.Inciso = IncisoTextVal;
            poliza.Alias = AliasTextVal;
            poliza.NoSerie = DigitosTextVal;
            poliza.TipoDispositivo = Rest.Modelo.TipoDispositivoEnum.ANDROID;
            poliza.Token = device_id;//token
            poliza.Uuid = android_id;
            poliza.Nombre = AgregarTextNombre.Text;
            poliza.APaterno = AgregarTextAPaterno.Text;
            poliza.AMaterno = AgregarTextAMaterno.Text;
            // The loading dialog opens before the try block. Every branch, whether success or any
            // of the catches, awaits its Dismiss before showing the next dialog.
            AlertLoading progress = new AlertLoading(this);
            progress.loading();
            try
            {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                await new PolizaConf(path).agregarPoliza(poliza);
                await progress.Dismiss();

                AplicacionConf aConf = new AplicacionConf(path);
                // If no phone is configured, a dialog leads to phone registration. The second
                // SetTitle call replaces the first, so the title shown is Informacion. Accepting
                // finishes this screen and then starts ConfiguracionTelefonoAgregar.
                if (!aConf.validaTelefono())
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder siguiente = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    siguiente.SetTitle(RecursosApp.Aviso);
                    siguiente.SetTitle(RecursosApp.Informacion);
                    siguiente.SetMessage(RecursosApp.MensajePolizaAgregada);
                    siguiente.SetPositiveButton(RecursosApp.Aceptar, (se, ev) =>
                    {
                        this.Finish();

                        Intent actAvisoPrivacidad = new Intent(this, typeof(ConfiguracionTelefonoAgregar));
                        this.StartActivity(actAvisoPrivacidad);
                    });
                    siguiente.Show();
                }
                else
                {
                    // The Informacion dialog finishes this activity when the user accepts.
                    new Alert().Informacion(RecursosApp.MensajePolizaAgregada, this).Show();
                }

            }
            catch (ServiceException se)
            {
                // The service, database and REST exceptions all show their own message text. Their
                // catches come before the general Exception catch, which would otherwise take
                // them.
                await progress.Dismiss();
                new Alert().Aviso(se.Message, this).Show();
                System.Console.WriteLine("Error Service: " + se.Message);
            }
            catch (DatabaseException dbe)
            {
                await progress.Dismiss();
                new Alert().Aviso(dbe.Message, this).Show();
                System.Console.WriteLine("Error Database: " + dbe.Message);
            }
            catch (RestException re)
            {
                await progress.Dismiss();
                new Alert().Aviso(re.Message, this).Show();
                System.Console.WriteLine("Error REST: " + re.Message);
            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                // Any other failure shows a generic message built from MensajePolizaNoAgregada,
                // and the exception text goes only to the console.
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajePolizaNoAgregada), this).Show();
                System.Console.WriteLine("Error Generico: " + ex.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's back arrow goes through FinishAndRefresh, so the deducible flow
                // also broadcasts its reload on this path.
                case Android.Resource.Id.Home:
                    FinishAndRefresh();
                    return true;
                case Resource.Id.menu_qr:
                    initQr();
                    return true;
                case Resource.Id.ayuda:
                    abrirAyuda();
                    return true;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void
            OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Permission results are forwarded to ZXing's handler so that a camera permission
            // request started by the scanner can complete.
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void
            OnResume()
        {
            base.OnResume();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.conf_plz_agregar_menu, menu);
            if (menu != null)
                menu.FindItem(Resource.Id.menu_qr).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The scanned text is split on commas, and the first three parts fill the policy, inciso
        /// and serial fields. For example, "123,1,ABCDE" gives 123, 1 and ABCDE, and any further
        /// parts are ignored. With fewer than three parts, indexing throws IndexOutOfRangeException
        /// and PolizaValQR is shown. A null result leaves the fields unchanged, and all other
        /// exceptions are swallowed.
        /// </summary>
        private async void initQr()
        {
            try
            {
                MobileBarcodeScanner scanner = new MobileBarcodeScanner();
                Result result = await scanner.Scan();
                if (result != null)
                {
                    string[] words = result.Text.Split(',');
                    string poliza = words[0];
                    string inciso = words[1];
                    string ultimosdigitos = words[2];
                    AgregarTextPoliza.Text = poliza;
                    AgregarTextInciso.Text = inciso;
                    AgregarTextUltimosDigitos.Text = ultimosdigitos;
                }
            }catch(IndexOutOfRangeException)
            {
                new Alert().Aviso(RecursosApp.PolizaValQR, this).Show();
            }
            catch (Exception) { };
        }

        public void FinishAndRefresh()
        {
            // In the deducible flow the screen sends a reload broadcast and then finishes.
            if (accion == "deducible")
            {
                Android.Content.Intent intent = new Android.Content.Intent(MainActivity.ACTION_RELOAD);
                SendBroadcast(intent);
                this.Finish();
                return;
            }
            // For any other accion, including null, the screen only finishes.
            this.Finish();
        }

        /// <summary>
        /// Shows a help popup with the QR drawable decoded to 70% of the screen width by 300. For
        /// example, a 1080-pixel-wide screen gives 756 by 300. A garbage collection is forced after
        /// showing the popup and again when OK is pressed.
        /// </summary>
        private void abrirAyuda()
        {
            DisplayMetrics dm = Resources.DisplayMetrics;
            int height = dm.HeightPixels;
            int width = dm.WidthPixels;
            AndroidX.AppCompat.App.AlertDialog.Builder dialogo = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            View view = LayoutInflater.From(this).Inflate(Resource.Layout.ayudamapadeduciblepopup, null);
            view.FindViewById<ImageView>(Resource.Id.imgvw_ayudadedundible).SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(Resources, Resource.Drawable.QR, ((int)(width * 0.7)), 300)); ;
            dialogo.SetView(view);
            dialogo.SetPositiveButton("OK", (sender, EventArgs) =>
            {
                GC.Collect();
            });
            dialogo.Show();
            System.GC.Collect();
        }
    }

}
