/*
 * Envelope for the policy payment result. Its respuesta is a PolizaPagoDetalle giving the paid
 * receipt, cardholder, folio, authorization, card, date, payment type, amount and an invoice
 * message.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.PagoPoliza
{
    public class PolizaPagoRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public PolizaPagoDetalle respuesta { get; set; }
    }

    /// <summary>
    /// This is the object returned by PagoPolizaREST.polizaPago after the POST.
    /// </summary>
    public class PolizaPagoDetalle
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string recibo { get; set; }
        public string titular { get; set; }
        public string folio { get; set; }
        public string autorizacion { get; set; }
        public string tarjeta { get; set; }
        public string fecha { get; set; }
        public string tipoPago { get; set; }
        public string importe { get; set; }
        public string msjFactura { get; set; }

    }
}
