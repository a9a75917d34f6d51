/*
 * Envelope for the policy query. Its respuesta is one PolizaDetalle with contract and expiry
 * dates, vehicle data, holder, policy keys, and nested lists of coverages and receipts. Every
 * scalar is a string, so dates, years and amounts need parsing before use.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class ConsultaPolizaRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public PolizaDetalle respuesta { get; set; }
    }

    /// <summary>
    /// Deductible and insured sum are strings, so comparing or adding them needs parsing first.
    /// </summary>
    public class Cobertura
    {
        public string id { get; set; }
        public string cobertura { get; set; }
        public string deducible { get; set; }
        public string sumaAseg { get; set; }
    }

    /// <summary>
    /// A class with this name and different fields also lives in PagoPoliza, so code importing both
    /// must qualify it.
    /// </summary>
    public class PolizaDetalle
    {
        public string contratacion { get; set; }
        public string vencimiento { get; set; }
        public string modelo { get; set; }
        public string marca { get; set; }
        public string placas { get; set; }
        public string anio { get; set; }
        /// <summary>
        /// conTelvanex and conTarjeta are string flags, not Booleans.
        /// </summary>
        public string conTelvanex { get; set; }
        public string conTarjeta { get; set; }
        public string vin { get; set; }
        public string nombreAsegurado { get; set; }
        public string poliza { get; set; }
        public string endoso { get; set; }
        public string inciso { get; set; }
        public string descripcionAuto { get;set;}

        /// <summary>
        /// This list and recibos stay null when their JSON keys are missing.
        /// </summary>
        [JsonProperty("coberturas")]
        public List<Cobertura> coberturas {get;set;}

        [JsonProperty("recibos")]
        public List<Recibo> recibos { get; set; }
    }
}
