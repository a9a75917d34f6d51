/*
 * Envelope whose respuesta deserializes into a VerificacionVersion object, bound to the JSON key
 * "respuesta".
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.Configuracion
{
    public class VerificacionVersionRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public VerificacionVersion respuesta { get; set; }
    }
}
