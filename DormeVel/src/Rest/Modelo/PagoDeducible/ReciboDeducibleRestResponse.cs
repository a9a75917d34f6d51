/*
 * Envelope for the deductible payment result. Its respuesta is a ReciboDeducibleDetalle holding
 * the policy and claim keys, cardholder, folio, authorization, card, date, payment type, amount
 * and an invoice message.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.PagoDeducible
{
    public class ReciboDeducibleRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }

        [JsonProperty("respuesta")]
        public ReciboDeducibleDetalle respuesta { get; set; }
    }

    /// <summary>
    /// This has the same fields as PolizaPagoDetalle, except that reporte and siniestro take the
    /// place of recibo.
    /// </summary>
    public class ReciboDeducibleDetalle
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string reporte { get; set; }
        public string siniestro { get; set; }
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
