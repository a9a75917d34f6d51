/*
 * Service layer for emergency and assistance calls: each method builds a new EmergenciaREST
 * client, awaits one request and turns the response's codigo into a result or a ServiceException.
 * Code "0" always means failure and throws with the server's mensaje. RestException is rewrapped
 * as ServiceException, so callers handle one exception type for remote failures. No state is kept
 * between calls, so the methods can be called in any order.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Emergencia;
using System;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public class Emergencias : IEmergencias
    {
        public Emergencias()
        {
        }
        /// <summary>
        /// Only code "0" is treated as failure here; any other code, including an unexpected one,
        /// returns the whole response to the caller unchanged.
        /// </summary>
        public async Task<RegistroEmergenciaRestResponse> registrarEmergenciaAsistencia(RegistroEmergenciaRestRequest emergencia)
        {
            try
            {
                EmergenciaREST telvanexREST = new EmergenciaREST();
                RegistroEmergenciaRestResponse restResponse = await telvanexREST.registroEmergencia(emergencia);

                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
                return restResponse;
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (RestException re)
            {
                // Transport failures become a ServiceException that carries only the message; the
                // original exception is not attached.
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Returns respuesta only for code "1"; code "0" throws, and any other code returns null,
        /// so callers must handle a null result.
        /// </summary>
        public async Task<RespuestaAVQ> asistenciaAVQ(DatosAVQRestRequest avq)
        {
            RespuestaAVQ respuestasAVQ = null;
            try
            {
                EmergenciaREST telvanexREST = new EmergenciaREST();
                DatosAVQRestResponse restResponse = await telvanexREST.asistenciaAVQ(avq);

                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    respuestasAVQ = restResponse.respuesta;
                }

                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
                return respuestasAVQ;
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Same code handling as asistenciaAVQ but sent through the colision endpoint: "1" gives
        /// respuesta, "0" throws the server message, and anything else yields null.
        /// </summary>
        public async Task<RespuestaAVQ> colision(DatosAVQRestRequest avq)
        {
            RespuestaAVQ respuestasAVQ = null;
            try
            {
                EmergenciaREST telvanexREST = new EmergenciaREST();
                DatosAVQRestResponse restResponse = await telvanexREST.colision(avq);

                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    respuestasAVQ = restResponse.respuesta;
                }

                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
                return respuestasAVQ;
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
