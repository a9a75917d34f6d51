/*
 * Envelope for the claims list used in deductible payment. Its respuesta lists DeducibleSiniestro
 * rows with ejercicio, numero, fecha, cobertura, moneda and estInicial, all kept as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.PagoDeducible
{
    public class ListaSiniestrosRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public List<DeducibleSiniestro> respuesta { get; set; }
    }

    public class DeducibleSiniestro
    {
        public string ejercicio { get; set; }

        public string numero { get; set; }

        public string fecha { get; set; }

        public string cobertura { get; set; }

        public string moneda { get; set; }

        public string estInicial { get; set; }
    }
}
