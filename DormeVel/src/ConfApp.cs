/*
 * Central static settings, computed each time a property is read. They cover REST base addresses,
 * the credential pairs for the general and payment services, fixed links, a radius value, user
 * messages and version numbers. Most user-facing messages come from the RecursosApp resources, so
 * they follow resource localization; the two payment-phone messages are fixed Spanish text. Only
 * the two base URLs can change at run time, and both read one environment variable; every other
 * value is constant.
 */
namespace DormeVel
{
    public class ConfApp
    {
        public static string REST_URL
        {
            get
            {
                // The environment variable wins when it is set; otherwise the built-in address is
                // used. Callers append paths directly to this value, so it must end with a slash,
                // as the fallback does.
                return System.Environment.GetEnvironmentVariable("DORMEVEL_REST_URL") ?? "https://www.insurer-pe.example:8203/agentes/dormevel-api-pe/rest/";
            }
        }

        public static string REST_USER
        {
            get
            {
                return "qm-rest";
            }
        }

        public static string REST_PASS
        {
            get
            {
                return "<REST_PASSWORD>";
            }
        }

        public static string URL_WEB_PAGO
        {
            get
            {
                return "https://www.insurer-pe.example/web/pe/pago-poliza-directa/-/user/consulta-directa-pol?polizaPIA=";
            }
        }


        public static string REST_URL_PAGO
        {
            get
            {
                // Reads the same environment variable as REST_URL, so setting it redirects both
                // the general calls and the payment calls together.
                return System.Environment.GetEnvironmentVariable("DORMEVEL_REST_URL") ?? "https://www.insurer-pe.example:8203/agentes/dormevel-api-pe/rest/";
            }
        }

        public static string REST_USER_PAGO
        {
            get
            {
                return "pagos-rest";
            }
        }

        public static string REST_PASS_PAGO
        {
            get
            {
                return "<REST_PAYMENT_PASSWORD>";
            }
        }

        /// <summary>
        /// Kept as a string rather than a number, so any numeric use of it requires parsing.
        /// </summary>
        public static string RADIO_LONG
        {
            get
            {
                return "3000";
            }
        }

        public static string MSJ_GEN_INTERNET
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeSinInternet;
            }
        }

        public static string MSJ_GEN_GPS
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeNoGPS;
            }
        }

        public static string MSJ_GEN_GPS_POS
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeNoGPSPos;
            }
        }


        /// <summary>
        /// Builds a message by placing tipoStr between two resource fragments. A null tipoStr
        /// concatenates as empty text, leaving just the two fragments joined.
        /// </summary>
        public static string MSJ_GENERICO(string tipoStr)
        {
            return DormeVel.ResX.RecursosApp.MensajeGenerico1 + tipoStr +
                DormeVel.ResX.RecursosApp.MensajeGenerico2;
        }

        public static string VALIDACION_POLIZA
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeValidacionPoliza;
            }
        }

        public static string VALIDACION_TELEFONO
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeValidacionTelefono;
            }
        }

        public static string VALIDACION_TEL_CONFIRMADO
        {
            get
            {
                return DormeVel.ResX.RecursosApp.MensajeValidacionTelefonoConfirmado;
            }
        }

        public static string VALIDACION_TELEFONO_PAGOS
        {
            get
            {
                // Unlike the validation messages above, this one and the next are literal Spanish
                // text and do not follow resource localization.
                return "El télefono es requerido para el pago, favor de registrar.";
            }
        }

        public static string VALIDACION_TELEFONO_PAGOS_CONFIRMADO
        {
            get
            {
                return "El télefono es requerido para el pago, favor de confirmarlo.";
            }
        }

        public static string URL_IMAGE_NOCIRCULA
        {
            get
            {
                return "https://www.insurer-mx.example/portal/documents/10180/156ab414-4985-460f-8a96-8ce03c943d26";
            }
        }

        public static string URL_IMAGE_COBERTURAS
        {
            get
            {
                return "https://www.insurer-mx.example/portal/documents/10180/2ab08d7f-b87b-4e9e-9518-77ff082ce87a";
            }
        }

        /// <summary>
        /// Returned as a double, unlike the platform version values below, which are strings.
        /// </summary>
        public static double DATABASE_VERSION
        {
            get
            {
                return 1.5;
            }
        }

        public static string VER_IOS
        {
            get
            {
                return "1.0.15";
            }
        }

        public static string VER_ANDROID
        {
            get
            {
                return "1.12.0";
            }
        }
    }
}
