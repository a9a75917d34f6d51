/*
 * Plain data class that Newtonsoft.Json maps by property name, holding string fields, lists of
 * Cobertura and Recibo, and one nested PolizaRenovar.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class PolizaRenovada
    {
        public string contratacion { get; set; }
        public string vencimiento { get; set; }
        public string modelo { get; set; }
        public string marca { get; set; }
        public string placas { get; set; }
        public string anio { get; set; }
        public string conTelvanex { get; set; }
        public string conTarjeta { get; set; }
        public string vin { get; set; }
        public string nombreAsegurado { get; set; }
        public string poliza { get; set; }
        public string endoso { get; set; }
        public string inciso { get; set; }
        public string descripcionAuto { get; set; }
        /// <summary>
        /// The attribute names match the property names, so they only keep the JSON keys fixed if a
        /// property is renamed.
        /// </summary>
        [JsonProperty("coberturas")]
        public List<Cobertura> coberturas { get; set; }
        [JsonProperty("recibos")]
        public List<Recibo> recibos { get; set; }
        public string renuevaPor { get; set; }
        /// <summary>
        /// The JSON key polizaValidar differs from the property name, so this attribute alone binds
        /// that key to polizaRenovar.
        /// </summary>
        [JsonProperty("polizaValidar")]
        public PolizaRenovar polizaRenovar { get; set; }

    }
}
