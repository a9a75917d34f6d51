/*
 * Envelope for the claims query. Its respuesta lists Siniestro entries, each with assignment,
 * phone, adjuster key, policy, inciso, type, report identifiers and cause, all strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class ConsultaSiniestroRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<Siniestro> respuesta { get; set; }
    }

    public class Siniestro
    {
        public string asignado { get; set;}
        public string telefono { get; set; }
        public string claveAjustador { get; set; }
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string tipo { get; set; }
        /// <summary>
        /// reporte and numReporte are separate JSON fields, each filled only from its own key.
        /// </summary>
        public string reporte { get; set; }
        public string numReporte { get; set; }
        public string causa { get; set; }
    }
}
