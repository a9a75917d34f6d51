/*
 * One async method: given a key and two string coordinates, it returns a UbicacionAjustador.
 */
using DormeVel.Rest.Modelo.Ajustador;
using System.Threading.Tasks;

namespace DormeVel
{
    public interface ISeguirAjustador
    {
        Task<UbicacionAjustador> seguirAjustador(string clave, string latitud, string longitud);
    }
}
