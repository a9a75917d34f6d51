/*
 * Queries places by GET, putting the caller's posicion and tipo in the path around a radius read
 * from ConfApp.RADIO_LONG, and parses the reply into ConsultaLugaresRestResponse.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Lugares;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class LugaresREST
    {
        public async Task<ConsultaLugaresRestResponse> consultaLugares(string posicion, string tipo)
        {
            RestRequest restRequest = new RestRequest ();
            // posicion is sent as one segment exactly as given, so any separator it holds becomes
            // part of the URL.
            restRequest.url = ConfApp.REST_URL + "lugares/posicion/" + posicion + "/radio/" + 
                ConfApp.RADIO_LONG + "/tipos/" + tipo;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaLugaresRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaLugaresRestResponse> (responseString);
            return response;
        }
    }
}
