/*
 * Holds one policy receipt: due date, amount, number, payment dates, state and endorsement, all
 * strings.
 */
using Newtonsoft.Json;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class Recibo
    {
        public string fechaVencimiento { get; set; }
        public string importe { get; set; }
        public string numero { get; set; }
        public string fechaPago { get; set; }
        public string estado { get; set; }
        public string fechaRealPago { get; set; }
        public string endoso { get; set; }
    }
}
