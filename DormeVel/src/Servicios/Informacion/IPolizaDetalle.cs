/*
 * A contract for policy detail in which each member takes poliza and inciso strings. Saving,
 * fetching and refreshing the DetallePoliza are async, while obtenerCoberturas and obtenerRecibos
 * return lists synchronously and consultaRecibos is the async counterpart yielding Recibos. Claims
 * are listed, fetched as the open one, or detailed with an extra report string.
 */
using DormeVel.DB.Entities;
using DormeVel.Rest.Modelo.Poliza;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Informacion
{
    public interface IPolizaDetalle
    {
        Task guardarPolizaDetalle(string poliza, string inciso);
        Task<DetallePoliza> obtenerPolizaDetalle(string poliza, string inciso);
        List<Coberturas> obtenerCoberturas(string poliza, string inciso);
        List<Recibos> obtenerRecibos(string poliza, string inciso);
        Task<List<Recibos>> consultaRecibos(string poliza, string inciso);
        Task<List<Siniestro>> consultaSiniestros(string poliza, string inciso);
        Task<DetalleSiniestro> consultaDetalleSiniestros(string poliza, string inciso, string reporte);
        Task<DetallePoliza> refreshPolizaDetalle(string poliza, string inciso);
        Task<Siniestro> consultaSiniestroAbierto(string poliza, string inciso);
    }
}
