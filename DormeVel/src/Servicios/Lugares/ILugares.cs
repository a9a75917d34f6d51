/*
 * One async lookup that returns Lugar entries for a position string and a TipoLugar category.
 */
using DormeVel.Rest.Modelo.Lugares;
using DormeVel.Servicios.Asistencia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Lugares
{
    public interface ILugares
    {
        Task<List<Lugar>> obtenerLugares(string posicion, TipoLugar tipoLugar);
    }
}
