/*
 * Envelope for renewal whose respuesta deserializes into a list of PolizaRenovada, and stays null
 * when that key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class RenovacionPolizaRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<PolizaRenovada> respuesta { get; set; }
    }
}
