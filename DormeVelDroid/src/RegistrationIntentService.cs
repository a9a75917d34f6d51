/*
 * Obtains a push token for the device, subscribes it to the global topic, saves it in default
 * shared preferences under "pusk_token" and sends it with the Android ID to the app server.
 * OnHandleIntent runs on the IntentService worker thread and holds a static lock across fetch,
 * subscribe and save, so concurrent runs do not interleave. The server call then runs on its own
 * background thread and reads the token through the TOKEN field. Exceptions in either step are
 * caught and dropped.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Iid;
using Android.OS;
using Android.Util;
using Android.Preferences;
using Android.Provider;
using DormeVel.Servicios.Configuracion;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using Plugin.Connectivity;
using Android.Gms.Gcm;

namespace DormeVel.Droid
{
    [Service(Exported = false)]
    public class RegistrationIntentService : IntentService
    {

        /// <summary>
        /// Hand-off slot between Savetoken and the background thread that registers the device.
        /// </summary>
        string TOKEN;

        public RegistrationIntentService() : base("RegistrationIntentService")
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                lock (locker)
                {
                    var instanceID = InstanceID.GetInstance(this);
                    // A blocking call, which can run here because OnHandleIntent is not on the UI
                    // thread.
                    string token = instanceID.GetToken("YOUR_GCM_SENDER_ID", Android.Gms.Gcm.GoogleCloudMessaging.InstanceIdScope, null);
                    Subscribe(token);
                    Savetoken(token, intent);
                }
            }
            catch (Exception) 
            {
            }
        }
        private void Savetoken(string token, Intent intent)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            string oldtoken = prefs.GetString("pusk_token", "");
                       
            ISharedPreferencesEditor editor = prefs.Edit();
            // The assistance screens read this same key when they build an emergency request.
            // Commit writes synchronously, so the value is stored before the thread below starts.
            editor.PutString("pusk_token", token);
            editor.Commit();
            // TOKEN is assigned before the thread starts, so SendRegistrationToAppServer sends
            // this token.
            TOKEN = token;
            new System.Threading.Thread(SendRegistrationToAppServer) { IsBackground = true }.Start();
        }

        /// <summary>
        /// async void on a plain thread, so nothing waits on the await, and any failure is caught
        /// below and ignored.
        /// </summary>
        private async void SendRegistrationToAppServer()
        {
            try
            {
                // Obtiene el ID del dispositivo
                string devideId = Settings.Secure.GetString(this.ContentResolver, Settings.Secure.AndroidId);

                // Device record made of the platform type, the token passed through TOKEN and the
                // Android ID.
                AplicacionConf objAplicacionConf = new AplicacionConf(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                Dispositivo dispositivo = new Dispositivo();

                dispositivo.Tipo = TipoDispositivoEnum.ANDROID;
                dispositivo.Token = TOKEN;
                dispositivo.Uuid = devideId;
                await objAplicacionConf.registroDispositivo(dispositivo);
            }
            catch (Exception ex){

            }
        }


        private void Subscribe(string token)
        {
            GcmPubSub pubSub = GcmPubSub.GetInstance(this);
            // Subscribes the token to the global topic so that messages sent there reach this
            // device.
            pubSub.Subscribe(token, "/topics/global", null);
        }

        // Your object shared between threads
        static object locker = new object();



    }
}
