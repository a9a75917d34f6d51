/*
 * Envelope for the places query. Its respuesta lists Lugar entries, each with coordinates, name,
 * zone and type, and a nested detalle object holding contact data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Lugares
{
    public class ConsultaLugaresRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<Lugar> respuesta { get; set; }
    }

    /// <summary>
    /// Reached only through Lugar.detalle; it holds address, phone, logo and two web fields.
    /// </summary>
    public class LugarDetalles
    {
        public string direccion { get; set; }
        public string telefono { get; set; }
        public string logo { get; set; }
        public string googlePlus { get; set; }
        public string sitioWeb { get; set; }
    }

    public class Lugar
    {
        public string longitud { get; set; }
        public string latitud { get; set; }
        public string nombre { get; set; }
        public string zona { get; set; }
        public string tipo { get; set; }

        /// <summary>
        /// If the JSON leaves out "detalle", this stays null, so readers must check it before use.
        /// </summary>
        [JsonProperty("detalle")]
        public LugarDetalles detalle { get; set; }
    }
}
