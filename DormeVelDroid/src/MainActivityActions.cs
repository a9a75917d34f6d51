/*
 * Carries out main-screen actions for a host activity: the Play services check, launching help,
 * another app or the Play Store, the gated adjuster flow, and the policy detail lookup. It also
 * installs or upgrades the local database file from the app assets, shows policy renewal messages
 * and checks the app version. The database path and documents folder are computed once and shared
 * by cargarDatabase and copiaNuevaDB. copiaNuevaDB relies on `prefManager`, which only
 * cargarDatabase creates, so cargarDatabase has to be the entry point.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Iid;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Tabs;
using Google.Android.Material.BottomNavigation;
using Plugin.Connectivity;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Modelo.Validacion;
using DormeVel.Modelo.Configuracion;
using DormeVel.ResX;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Configuracion;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;
using DormeVel.Servicios.Informacion;
using DormeVel.Util;
using System;
using System.Threading.Tasks;
using Android;
using Android.Net;
using Android.Content.PM;
using Newtonsoft.Json;
using DormeVel.Droid.Utils;
using Android.Locations;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;
using PolizaConf = DormeVel.Servicios.Configuracion.PolizaConf;

namespace DormeVel.Droid
{
    public class MainActivityActions
    {

        /// <summary>
        /// The same name serves as the asset name and as the file name inside the documents folder.
        /// </summary>
        private static string dbName = "dormevel.db3";
        string dbpath = System.IO.Path.Combine(
                                      System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),
                                      dbName
                                  );
        string absolutePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        AppCompatActivity appCompatActivity;
        Validaciones validaciones;
        RespaldarBD respaldarBD;
        PrefManager prefManager;

        public MainActivityActions (AppCompatActivity appCompatActivity)
        {
            this.appCompatActivity = appCompatActivity;
            validaciones = new Validaciones(appCompatActivity);
        }

        /// <summary>
        /// Returns true only on Success. For any other result it returns false, and when the error
        /// can't be resolved by the user it also finishes the host activity.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(appCompatActivity);
            if (resultCode != ConnectionResult.Success)
            {
                if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    appCompatActivity.Finish();
                }
                return false;
            }
            else
            {
                
                return true;
            }
        }
        public void ayuda()
        {
            Intent i = new Intent(appCompatActivity, typeof(WelcomeActivity));

            i.PutExtra("From", "mainActivity");

            appCompatActivity.StartActivity(i);
        }
        /// <summary>
        /// Starts another installed app through its launch intent. If that throws for any reason,
        /// it opens the app's Play Store page instead.
        /// </summary>
        public void tarjetaMas()
        {
            try
            {
                Intent intent = appCompatActivity.PackageManager.GetLaunchIntentForPackage("com.briribex.descuentosdraviviomas");
                appCompatActivity.StartActivity (intent);
            }
            catch (Exception ex)
            {
                appCompatActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.briribex.descuentosdraviviomas&hl=es_419")));
            }
        }
        /// <summary>
        /// Opens this app's store page. If no activity handles the view intent, it retries with a
        /// store URL built from the running package name.
        /// </summary>
        public void shareApp()
        {
            string appPackageName = appCompatActivity.PackageName;
            try
            {
                appCompatActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=mx.com.dravivio.DormeVel&hl=es_419")));
            }
            catch (ActivityNotFoundException anfe)
            {
                Console.WriteLine(anfe);
                string url = "https://play.google.com/store/apps/details?id=" + appPackageName;
                appCompatActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
            }
        }
        /// <summary>
        /// Runs its gates in order: policy, GPS permission, internet, GPS enabled, then a fix. The
        /// first gate that fails stops the flow. The host must be a MainActivity, because the last
        /// step casts to it.
        /// </summary>
        public void openAjustador()
        {

            if (!validaciones.validacionPoliza())
            {
                return;
            }
            PermissionVal permissionVal = validaciones.isPermissionGps();
            if (permissionVal == PermissionVal.NoPermitido)
            {
                return;
            }
            if (!validaciones.existeInternet())
            {
                return;
            }

            if (!validaciones.gpsHabilitado())
            {
                return;
            }

            Android.Locations.Location location = validaciones.ubicacion();

            if (location == null)
            {
                new Alert().Aviso(RecursosApp.MensajeNoGPS, appCompatActivity).Show();
                return;

            }

            // A fix whose latitude and longitude are both within 1e-8 of zero, such as 0.0, 0.0,
            // counts as no usable fix.
            if (Math.Abs(location.Latitude) < 0.00000001 && Math.Abs(location.Longitude) < 0.00000001)
            {
                new Alert().Aviso(RecursosApp.MensajeNoGPS, appCompatActivity).Show();
                return;
            }

            ((MainActivity)appCompatActivity).seleccionarPoliza();
        }
        /// <summary>
        /// Shows a loading dialog, fetches the policy detail, and passes both the detail and a
        /// policy built from the number and inciso as JSON. The dialog is dismissed on every path.
        /// A ServiceException message is shown as is, and any other error gets a generic message.
        /// </summary>
        public async void polizaDetalles(string plzNumero, string plzInciso)
        {
            AlertLoading progress = new AlertLoading(appCompatActivity);
            progress.loading();

            try
            {
                DormeVel.Modelo.Configuracion.Poliza poliza = new Modelo.Configuracion.Poliza();
                poliza.Numero = plzNumero;
                poliza.Inciso = plzInciso;

                var servicioPolizaDetalle = new PolizaDetalle(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                var detallePoliza = await servicioPolizaDetalle.obtenerPolizaDetalle(plzNumero, plzInciso);

                Intent i = new Intent(appCompatActivity, typeof(InformacionConsultaPolizaDetalles));
                i.PutExtra("objectDetalle", JsonConvert.SerializeObject(detallePoliza));
                i.PutExtra("objectPoliza", JsonConvert.SerializeObject(poliza));
                await progress.Dismiss();
                appCompatActivity.StartActivity(i);
            }
            catch (ServiceException se)
            {

                await progress.Dismiss();
                new Alert().Aviso(se.Message, appCompatActivity).Show();
                return;

            }
            catch (Exception ex)
            {
                await progress.Dismiss();
                new Alert().Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoConsultaDetalle), appCompatActivity).Show();
            }

        }
        /// <summary>
        /// Only an upgrade path and two fresh-copy paths exist. When catalogues are loaded, the
        /// file exists and ConfApp.DATABASE_VERSION is above the stored version, it backs up,
        /// copies the asset, then restores into the new file. For example, a configured 5 against a
        /// stored 4 upgrades, while a stored 5 leaves the file alone. A missing file or an unset
        /// flag triggers a plain copy.
        /// </summary>
        public async Task cargarDatabase()
        {
            // Created here because copiaNuevaDB writes the loaded flag through it.
            prefManager = new PrefManager(appCompatActivity);

            ICatalogos servicioActualizarBd = new global::DormeVel.Catalogos(absolutePath);

            if (prefManager.getCatalogosCargados())
            {
                if (System.IO.File.Exists(dbpath))
                {
                    var version = servicioActualizarBd.obtenerDBVersion();
                    if (ConfApp.DATABASE_VERSION > version)
                    {
                        Android.Content.Intent i = new Android.Content.Intent(appCompatActivity, typeof(SplashLoading));
                        appCompatActivity.StartActivity(i);
                        string android_id = Android.Provider.Settings.Secure.GetString(appCompatActivity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                        respaldarBD = new RespaldarBD(absolutePath);
                        // The backup must finish before copiaNuevaDB overwrites the file, and
                        // copiarDB runs only after the new file is in place.
                        await respaldarBD.initDB();
                        copiaNuevaDB();
                        await respaldarBD.copiarDB(absolutePath);
                        // Blocks the calling thread for 100 ms before the close broadcast is sent
                        // to the splash screen.
                        Task.Delay(100).Wait();
                        var intent = new Intent(SplashLoading.ACTION_CLOSE);
                        appCompatActivity.SendBroadcast(intent);

                        
                        System.GC.Collect();
                    }
                }
                else
                {
                    copiaNuevaDB();
                }
            }
            else
            {
                copiaNuevaDB();
            }
        }
        /// <summary>
        /// Copies the asset in 2048-byte chunks. FileMode.Create truncates any existing file, so
        /// the old database is fully replaced. Afterwards it marks the catalogues as loaded and
        /// records the database version.
        /// </summary>
        private void copiaNuevaDB()
        {
            ICatalogos servicioActualizarBd = new global::DormeVel.Catalogos(absolutePath);
            var assets = appCompatActivity.Assets;

            using (System.IO.BinaryReader br = new System.IO.BinaryReader(appCompatActivity.Assets.Open(dbName)))
            {
                using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(new System.IO.FileStream(dbpath, System.IO.FileMode.Create)))
                {
                    byte[] buffer = new byte[2048];
                    int length = 0;
                    while ((length = br.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        bw.Write(buffer, 0, length);
                    }
                }
            }
            prefManager.setCatalogosCargados(true);
            servicioActualizarBd.guardarDBVersion(absolutePath);
            System.GC.Collect();
        }

        public void renovarPolizas()
        {
            // Runs on the UI thread. Every exception inside renovarThread is caught there, so
            // failures pass silently.
            appCompatActivity.RunOnUiThread(new Action(renovarThread));
        }
        private async void renovarThread()
        {
            try
            {

                var servicioPolizaConfig = new PolizaConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                // An empty string is sent when no push token has been stored.
                string token = PreferenceManager.GetDefaultSharedPreferences(appCompatActivity).GetString("pusk_token", "");
                string android_id = Android.Provider.Settings.Secure.GetString(appCompatActivity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                string mensaje = await servicioPolizaConfig.renovarPolizas(TipoDispositivoEnum.Android, android_id, token);

                // A non-empty message appears both as an alert and as notification id 100. Because
                // the id is fixed, a later message replaces the earlier notification.
                if (!string.IsNullOrEmpty(mensaje))
                {
                    new Alert().Aviso(mensaje, appCompatActivity).Show();

                    global::Android.App.Notification.BigTextStyle textStyle = new global::Android.App.Notification.BigTextStyle();
                    textStyle.SetSummaryText(mensaje);

                    global::Android.App.Notification.Builder builder = new global::Android.App.Notification.Builder(appCompatActivity)
                    .SetSmallIcon(Resource.Drawable.wrench)
                    .SetContentTitle(RecursosApp.RenovacionPolizasTitulo)
                    .SetContentText(mensaje)
                    .SetSubText("Dravivio compañia de seguros")
                    .SetStyle(textStyle)
                    .SetAutoCancel(true)
                    .SetDefaults(global::Android.App.NotificationDefaults.Sound | global::Android.App.NotificationDefaults.Vibrate | global::Android.App.NotificationDefaults.Lights);

                    NotificationManager notificationManager = (NotificationManager)appCompatActivity.GetSystemService(Context.NotificationService);
                    notificationManager.Notify(100, builder.Build());
                }

            }
            catch (ServiceException se)
            {
            }
            catch (DatabaseException de)
            {
            }
            catch (Exception ex)
            {
            }
        }
        public void verificarVersion()
        {
            // Runs on the UI thread. The service is sent the installed VersionCode.
            appCompatActivity.RunOnUiThread(new Action(verifyVersionThread));
        }
        private async void verifyVersionThread()
        {
            PackageInfo pinfo = appCompatActivity.PackageManager.GetPackageInfo(appCompatActivity.PackageName, 0);
            int versionNumber = pinfo.VersionCode;

            var servicioAppConfig = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
            VerificacionVersion version = await servicioAppConfig.verificacionVersion(versionNumber, TipoDispositivoEnum.Android);
            
            if (version != null)
            {

                // Only the exact string "true" opens the blocking screen. Any other value shows a
                // Play Store prompt with the message, and a null result does nothing.
                if ("true".Equals(version.actualizar))
                {
                    Intent i = new Intent(appCompatActivity, typeof(PantallaBloqueo));
                    i.PutExtra("mensaje", version.mensaje);

                    appCompatActivity.StartActivity(i);
                }
                else
                {
                    new Alert().openPlayStore(version.mensaje, appCompatActivity);
                }

            }
        }
    }
}
