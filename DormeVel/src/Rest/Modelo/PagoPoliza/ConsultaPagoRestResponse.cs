/*
 * Envelope for the policy-payment query. Its respuesta combines policy and receipt details, a
 * receipts message, accepted payment types and month options. PagoDetalle and MesesDetalle are
 * also reused by the deductible consultation model.
 */
using Newtonsoft.Json;
using System;

namespace DormeVel.Rest.Modelo.PagoPoliza
{
    /// <summary>
    /// PagoDeducible has a class with this same name; PagoPolizaREST resolves to this one because
    /// it imports only PagoPoliza.
    /// </summary>
    public class ConsultaPagoRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public ConsultaPago respuesta { get; set; }
    }

    public class ConsultaPago
    {
        [JsonProperty("poliza")]
        public PolizaDetalle poliza { get; set; }

        [JsonProperty("recibo")]
        public ReciboDetalle recibo { get; set; }

        public string msjRecibos { get; set; }

        [JsonProperty("tipoPago")]
        public PagoDetalle tipoPago { get; set; }

        public Boolean conMSI { get; set; }

        [JsonProperty("msi")]
        public MesesDetalle msi { get; set; }
    }

    /// <summary>
    /// The Poliza namespace has a class with this name but different fields, so code importing both
    /// must qualify it.
    /// </summary>
    public class PolizaDetalle
    {
        public string numero { get; set; }
        public string vehiculo { get; set; }
        public string modelo { get; set; }
        public string serie { get; set; }
        public string asegurado { get; set; }
    }

    public class ReciboDetalle
    {
        public string numero { get; set; }
        public string endoso { get; set; }
        public string fecha { get; set; }
        public string importe { get; set; }
    }

    public class PagoDetalle
    {
        /// <summary>
        /// This is a bare string array; if the key is absent it stays null rather than empty.
        /// </summary>
        public string[] pago { get; set; }
    }

    public class MesesDetalle
    {
        public string[] meses { get; set; }
    }
}
