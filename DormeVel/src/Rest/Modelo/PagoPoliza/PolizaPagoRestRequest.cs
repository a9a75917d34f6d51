/*
 * Body for a card payment on a policy: poliza and inciso, payment type and vMSI, cardholder and
 * card fields with expiry and ccv, and contact mail and phone.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.PagoPoliza
{
    public class PolizaPagoRestRequest
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string tipoPago { get; set; }
        public string vMSI { get; set; }
        public string titular { get; set; }
        public string tipoTarjeta { get; set; }
        public string numeroTarjeta { get; set; }
        public string vMes { get; set; }
        public string vAnio { get; set; }
        public string ccv { get; set; }
        public string mail { get; set; }
        public string telefono { get; set; }
    }
}
