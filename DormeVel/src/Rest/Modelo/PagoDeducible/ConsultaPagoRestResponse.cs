/*
 * Envelope for the deductible-payment query. Its respuesta groups the deductible itself, a
 * valuation with coverage lines, the accepted payment types and any interest-free-month options.
 * PagoDetalle and MesesDetalle are reused from the PagoPoliza namespace imported above.
 */
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.PagoPoliza;
using System;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.PagoDeducible
{
    /// <summary>
    /// PagoPoliza has a class with this same name, so code that imports both namespaces must
    /// qualify it.
    /// </summary>
    public class ConsultaPagoRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public ConsultaDeducible respuesta { get; set; }
    }

    public class ConsultaDeducible
    {
        [JsonProperty("deducible")]
        public DeducibleDetalle deducible { get; set; }

        [JsonProperty("valuacion")]
        public ValuacionDetalle valuacion { get; set; }

        [JsonProperty("tipoPago")]
        public PagoDetalle tipoPago { get; set; }

        /// <summary>
        /// This is a real Boolean, unlike the string flags on other models; msi holds a string
        /// array named meses.
        /// </summary>
        public Boolean conMSI { get; set; }

        [JsonProperty("msi")]
        public MesesDetalle msi { get; set; }

    }

    public class DeducibleDetalle
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string reporte { get; set; }
        public string siniestro { get; set; }
        public string vehiculo { get; set; }
        public string serie { get; set; }
        /// <summary>
        /// The amount is text, so arithmetic needs parsing first.
        /// </summary>
        public string importe { get; set; }
    }

    public class ValuacionDetalle
    {
        public string claveProveedor { get; set; }
        public string proveedor { get; set; }

        [JsonProperty("cobertura")]
        public List<CoberturaDetalle> cobertura { get; set; }
    }

    public class CoberturaDetalle
    {
        /// <summary>
        /// aplicaDeducible and monto are strings, so any yes/no test or sum needs parsing.
        /// </summary>
        public string aplicaDeducible { get; set; }
        public string codigo { get; set; }
        public string monto { get; set; }
        public string descripcion { get; set; }
    }
}
