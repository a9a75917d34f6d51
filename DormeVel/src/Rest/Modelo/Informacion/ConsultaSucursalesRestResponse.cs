/*
 * Envelope for the branch query. Its respuesta lists SucursalDetalles entries with contact,
 * location and hours fields. These entries mirror PrestadoresDetalles and add state and
 * municipality.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Informacion
{
    public class ConsultaSucursalesRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<SucursalDetalles> respuesta { get; set; }
    }

    public class SucursalDetalles
    {
        public string nombre { get; set; }
        public string direccion { get; set; }
        public string urlImagen { get; set; }
        public string tipo { get; set; }
        public string telefono { get; set; }
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string horario { get; set; }
        /// <summary>
        /// These two fields are the only ones beyond PrestadoresDetalles' shape.
        /// </summary>
        public string estado { get; set; }
        public string municipio { get; set; }
    }
}
