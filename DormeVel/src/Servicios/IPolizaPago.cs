/*
 * A contract whose members are all async: a payment lookup by poliza and inciso and a payment by
 * request object. Deductibles are listed per policy, looked up by a claim string and paid through
 * a ReciboDeducibleRestRequest.
 */
using DormeVel.Rest.Modelo.PagoPoliza;
using System.Threading.Tasks;
using System.Collections.Generic;
using DormeVel.Rest.Modelo.PagoDeducible;

namespace DormeVel.Servicios
{
    public interface IPolizaPago
    {
        Task<ConsultaPago> consultaPago(string poliza, string inciso);
        Task<PolizaPagoDetalle> polizaPago(PolizaPagoRestRequest polizaPago);
        Task<List<DeducibleSiniestro>> ListaDeducible(string poliza, string inciso);
        Task<ConsultaDeducible> ConsultaDeducible(string siniestro);
        Task<ReciboDeducibleDetalle> DeduciblePago(ReciboDeducibleRestRequest deduciblePago);
    }
}
