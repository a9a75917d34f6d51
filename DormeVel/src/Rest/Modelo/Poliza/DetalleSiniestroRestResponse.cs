/*
 * Envelope for one claim's detail. Its respuesta holds adjuster, supervisor, workshop and driver
 * contacts, report and claim identifiers, dates and times, cause, location, and a list of status
 * entries. Every value is a string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class DetalleSiniestroRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public DetalleSiniestro respuesta { get; set; }
    }

    /// <summary>
    /// The dates and times come as separate strings (fechaReporte, horaCaptura and others); no
    /// combining or parsing happens here.
    /// </summary>
    public class DetalleSiniestro
    {
        public string ajustador { get; set; }
        public string telSupervisor { get; set; }
        public string taller { get; set; }
        public string conductor { get; set; }
        public string codTaller { get; set; }
        public string numAjustador { get; set; }
        public string fechaReporte { get; set; }
        public string horaCaptura { get; set; }
        public string mailSupervisor { get; set; }
        public string fechaTermino { get; set; }
        public string tipoSiniestro { get; set; }
        public string causa { get; set; }
        public string reporte { get; set; }
        public string fechaLlegada { get; set; }
        public string telContacto { get; set; }
        public string supervisor { get; set; }
        /// <summary>
        /// latitud and longitud are not adjacent in the class, but Json.NET matches them by name,
        /// so their order does not matter.
        /// </summary>
        public string latitud { get; set; }
        public string siniestro { get; set; }
        public string fechaSiniestro { get; set; }
        public string longitud { get; set; }
        public string ubicacion { get; set; }

        /// <summary>
        /// If the key is missing this list is null, so check it before iterating.
        /// </summary>
        [JsonProperty("estatus")]
        public List<EstatusSiniestro> estatus { get; set; }
    }

    /// <summary>
    /// One status step: a date string and the status text.
    /// </summary>
    public class EstatusSiniestro
    {
        public string fecha { get; set; }
        public string estatus { get; set; }
    }
}
