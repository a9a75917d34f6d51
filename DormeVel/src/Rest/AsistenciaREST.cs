/*
 * Sends a roadside-assistance request and returns the provider's answer. The DatosAVQRestRequest
 * is serialized to JSON and POSTed to the "asistencia" path under ConfApp.REST_URL, and the reply
 * text is read back as a RespuestaAVQ.
 */
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Colision;
using DormeVel.Util;
using Newtonsoft.Json;
using System;


using System.Threading.Tasks;

namespace DormeVel.Rest
{
    public class AsistenciaREST
    {

        public async Task<RespuestaAVQ> asistenciaAVQ(DatosAVQRestRequest datosAVQ)
        {
            RestRequest r = new RestRequest();
            r.url = ConfApp.REST_URL + "asistencia";

            r.metodo = "POST";
            r.data = JsonConvert.SerializeObject(datosAVQ);
            RestService restService = new RestService();
            // The body maps straight onto RespuestaAVQ's fields (reporte, idProv, nombreProv,
            // tiempoEstimado), with no codigo/mensaje envelope around them.
            RespuestaAVQ respuesta = JsonConvert.DeserializeObject<RespuestaAVQ>(await restService.RestConnection(r));
            return respuesta;
        }
    }
}
