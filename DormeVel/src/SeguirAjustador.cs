/*
 * Fetches the current location of an adjuster identified by a clave, passing the caller's own
 * latitude and longitude to AjustadorREST. A reply code of "1" yields the location. A code of "0"
 * becomes a ServiceException carrying the server's message, and any other code returns null.
 */
using System;
using DormeVel.Exceptions;
using System.Threading.Tasks;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Ajustador;
using DormeVel.Util;
using DormeVel.Servicios;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Telvanex;
using System.Timers;
namespace DormeVel
{
    public class SeguirAjustador : ISeguirAjustador
    {
        public SeguirAjustador()
        {

        }

        public async Task<UbicacionAjustador> seguirAjustador(string clave, string latitud, string longitud)
        {
            UbicacionAjustador ubicacionAjustador = null;
            try
            {
                // The clave "00000" is refused before any network call and reported with the
                // resource error for adjuster position.
                if (clave.Equals("00000")) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorPosicionAjustador);
                AjustadorREST ajustadorREST = new AjustadorREST();
                SeguirAjustadorRestResponse seguirAjustador = await ajustadorREST.consultaPoliza(clave, latitud, longitud);
                if (seguirAjustador.codigo.Equals("1"))
                {
                    ubicacionAjustador = seguirAjustador.respuesta;
                }
                else if (seguirAjustador.codigo.Equals("0"))
                {
                    throw new ServiceException(seguirAjustador.mensaje);
                }
            }
            catch (SeguirAjustadorException sAE)
            {
                throw sAE;
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (Exception e)
            {
                throw e;
            }
            return ubicacionAjustador;
        }
    }
}
