/*
 * Wraps one private SharedPreferences file that holds app flags: the first-launch flag, a followed
 * adjuster's poliza and inciso, that adjuster's latitude and longitude, a catalogs-loaded flag and
 * a language code. Each setter opens a fresh editor, writes its key or keys and calls Apply. Each
 * getter returns a fixed default when a key is absent. Two-value pairs are stored under two keys
 * and read back joined with a comma.
 */
using System.Text;
using Android.Content;

namespace DormeVel.Droid
{
    public class PrefManager
    {
        ISharedPreferences pref;
        ISharedPreferencesEditor editor;
        Context _context;                

        public PrefManager(Context context)
        {
            this._context = context;
            pref = _context.GetSharedPreferences(PREF_NAME, FileCreationMode.Private);
            editor = pref.Edit();
        }

        public void setFirstTimeLaunch(bool isFirstTime)
        {
            // Apply updates the in-memory preferences at once and writes them to disk in the
            // background.
            editor = pref.Edit();
            editor.PutBoolean(IS_FIRST_TIME_LAUNCH, isFirstTime);
            editor.Apply();
        }

        public bool isFirstTimeLaunch()
        {
            // Defaults to true, so a fresh install counts as a first launch until the flag is set
            // to false.
            return pref.GetBoolean(IS_FIRST_TIME_LAUNCH, true);
        }

        public void setSeguirAjustador(string poliza, string inciso)
        {
            editor = pref.Edit();
            editor.PutString(SEGUIR_AJUSTADOR_POLIZA, poliza);
            editor.PutString(SEGUIR_AJUSTADOR_INCISO, inciso);
            editor.Apply();
        }

        public string getSeguirAjustador()
        {
            string poliza = pref.GetString(SEGUIR_AJUSTADOR_POLIZA, "");
            string inciso = pref.GetString(SEGUIR_AJUSTADOR_INCISO, "");

            // With nothing stored this returns ",". For example, "123" and "4" come back as
            // "123,4".
            return poliza + "," + inciso;
        }

        public void setCatalogosCargados(bool cargados)
        {
            editor = pref.Edit();
            editor.PutBoolean(CATALOGOS_CARGADOS, cargados);
            editor.Apply();
        }

        public bool getCatalogosCargados()
        {
            return pref.GetBoolean(CATALOGOS_CARGADOS, false);
        }

        public void setIdioma(int idioma_code)
        {
            editor = pref.Edit();
            editor.PutInt(IDIOMA, idioma_code);
            editor.Apply();
        }

        public int getIdioma()
        {
            return pref.GetInt(IDIOMA, 0);
        }

        public void setLocationSeguirAjustador(string latitud, string longitud)
        {
            editor = pref.Edit();
            editor.PutString(SEGUIR_AJUSTADOR_LATITUDE, latitud);
            editor.PutString(SEGUIR_AJUSTADOR_LONGITUDE, longitud);
            editor.Apply();
        }

        public string getLocationSeguirAjustador()
        {
            string latitud = pref.GetString(SEGUIR_AJUSTADOR_LATITUDE, "");
            string longitud = pref.GetString(SEGUIR_AJUSTADOR_LONGITUDE, "");

            // Values come back exactly as they were stored, since both are kept as strings; with
            // nothing stored the result is ",".
            return latitud + "," + longitud;
        }

        /// <summary>
        /// These key names locate the stored values. Renaming one leaves the old value unread and
        /// makes the getter return its default.
        /// </summary>
        private static string PREF_NAME = "androidhive-welcome";
        private static string IS_FIRST_TIME_LAUNCH = "IsFirstTimeLaunch";
        private static string SEGUIR_AJUSTADOR_POLIZA = "seguir_ajustador_poliza";
        private static string SEGUIR_AJUSTADOR_INCISO = "seguir_ajustador_inciso";
        private static string SEGUIR_AJUSTADOR_LATITUDE = "seguir_ajustador_latitude";
        private static string SEGUIR_AJUSTADOR_LONGITUDE = "seguir_ajustador_longitude";
        private static string CATALOGOS_CARGADOS = "catalogos_cargados";
        private static string IDIOMA = "idioma_elegido";

        // Language codes kept under IDIOMA; 0 means none chosen yet.
        public const int LANGUAGE_SPANISH = 1;
        public const int LANGUAGE_ENGLISH = 2;
        public const int LANGUAGE_JANPANESE = 3;
        public const int LANGUAGE_KOREAN = 4;
    }

}
