/*
 * A contract of async lookups only: a parameterless AvisoDetalles list and three SucursalDetalles
 * queries, each taking state and municipality id strings.
 */
using DormeVel.Rest.Modelo.Informacion;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Informacion
{
    public interface IInformacionQ
    {
        Task<List<AvisoDetalles>> consultaAvisos();
        Task<List<SucursalDetalles>> consultaTallerAgencia(string idEstado, string idMunicipio);
        Task<List<SucursalDetalles>> consultaCristalera(string idEstado, string idMunicipio);
        Task<List<SucursalDetalles>> consultaOficinaQ(string idEstado, string idMunicipio);
    }
}
