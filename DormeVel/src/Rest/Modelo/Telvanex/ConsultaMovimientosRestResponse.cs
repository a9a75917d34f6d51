/*
 * Envelope for the movements query. Its respuesta lists Geolocalizacion points, each with
 * latitude, longitude, date and time kept as separate strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Telvanex
{
    public class ConsultaMovimientosRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<Geolocalizacion> respuesta { get; set; }
    }

    public class Geolocalizacion
    {
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
    }
}
