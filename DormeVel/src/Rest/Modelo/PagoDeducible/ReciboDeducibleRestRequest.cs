/*
 * Body for paying a deductible. It carries payment type and vMSI, cardholder and card data
 * including expiry month, year and ccv, contact mail and phone, and the policy, inciso and
 * siniestro being paid.
 */
namespace DormeVel.Rest.Modelo.PagoDeducible
{
    public class ReciboDeducibleRestRequest
    {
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
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string siniestro { get; set; }
    }
}
