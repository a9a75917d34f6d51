/*
 * Envelope for the notices query. Its respuesta is a list of AvisoDetalles, each with a name,
 * image URL, description and date text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Informacion
{
    public class ConsultaAvisosRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<AvisoDetalles> respuesta { get; set; }
    }

    public class AvisoDetalles
    {
        public string nombre { get; set; }
        public string urlImagen { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// The date stays a string; no date parsing happens during deserialization.
        /// </summary>
        public string fecha { get; set; }

    }
}
