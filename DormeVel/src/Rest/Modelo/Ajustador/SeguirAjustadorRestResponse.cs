/*
 * Holds the envelope for tracking an adjuster: codigo and mensaje, plus a respuesta object giving
 * the adjuster's position, report, time and distance.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.Ajustador
{
    public class SeguirAjustadorRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public UbicacionAjustador respuesta { get; set; }
    }

    public class UbicacionAjustador
    {
        /// <summary>
        /// Coordinates arrive as strings, so any numeric use needs parsing first.
        /// </summary>
        public string latitud { get; set; }

        public string longitud { get; set; }

        public string ajustador { get; set; }

        public string reporte { get; set; }

        public string tiempo { get; set; }

        public string distancia { get; set; }
    }
}
