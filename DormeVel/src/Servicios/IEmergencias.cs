/*
 * A contract for emergency calls: registering takes a RegistroEmergenciaRestRequest, while
 * asistenciaAVQ and colision both take a DatosAVQRestRequest and both yield RespuestaAVQ.
 */
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Emergencia;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public interface IEmergencias 
    {
        Task<RegistroEmergenciaRestResponse> registrarEmergenciaAsistencia(RegistroEmergenciaRestRequest emergencia);
        Task<RespuestaAVQ> asistenciaAVQ(DatosAVQRestRequest datoAVQ);
        Task<RespuestaAVQ> colision(DatosAVQRestRequest datoAVQ);
    }
}
