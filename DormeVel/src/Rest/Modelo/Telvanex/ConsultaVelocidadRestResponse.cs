/*
 * Envelope for the speed query. Its respuesta lists Velocidad samples, each with a speed,
 * coordinates, date and time, all strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Telvanex
{
    public class ConsultaVelocidadRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<Velocidad> respuesta { get; set; }
    }

    public class Velocidad
    {
        /// <summary>
        /// Speed is text, so charting or comparing it needs parsing.
        /// </summary>
        public string velocidad { get; set; }

        public string latitud { get; set; }

        public string longitud { get; set; }

        public string fecha { get; set; }

        public string hora { get; set; }
    }
}
