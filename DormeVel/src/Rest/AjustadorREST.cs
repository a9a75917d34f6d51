/*
 * Calls the seguir/ajustador/tiempo endpoint by GET with a key and the caller's latitude and
 * longitude, and parses the JSON reply into SeguirAjustadorRestResponse. The three values become
 * path segments as given, and the URL ends in a slash. A null argument concatenates as empty:
 * clave null gives .../clave//latitud/...
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Ajustador;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class AjustadorREST
    {
        public async Task<SeguirAjustadorRestResponse> consultaPoliza(string clave, string latitud, string longitud){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "seguir/ajustador/tiempo/clave/" + clave + "/latitud/"
                + latitud + "/longitud/" + longitud + "/";
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            SeguirAjustadorRestResponse response =
                JsonConvert.DeserializeObject<SeguirAjustadorRestResponse> (responseString);
            return response;
        }
    }
}
