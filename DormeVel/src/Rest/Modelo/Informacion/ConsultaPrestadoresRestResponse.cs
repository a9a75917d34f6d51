/*
 * Envelope for the provider query. Its respuesta lists PrestadoresDetalles entries, each with
 * name, address, image URL, type, phone, coordinates and hours, all strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Informacion
{
    public class ConsultaPrestadoresRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<PrestadoresDetalles> respuesta { get; set; }
    }

    public class PrestadoresDetalles
    {
        public string nombre { get; set; }
        public string direccion { get; set; }
        public string urlImagen { get; set; }
        public string tipo { get; set; }
        public string telefono { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so placing a provider on a map needs parsing first.
        /// </summary>
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string horario { get; set; }

    }
}
