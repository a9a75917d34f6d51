/*
 * Envelope for an open-claim query, whose respuesta is a single Siniestro rather than a list.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class ConsultaSiniestroAbiertoRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public Siniestro respuesta { get; set; }
    }
}
