/*
 * Fetches information by GET: notices, providers and branches, each returned as the JSON reply
 * deserialized into its own response type. None of the methods sends a body or keeps state between
 * calls.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class InformacionREST
    {
        /// <summary>
        /// Takes no arguments; the fixed avisos path is the whole request.
        /// </summary>
        public async Task<ConsultaAvisosRestResponse> consultaAvisos()
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "avisos";
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaAvisosRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaAvisosRestResponse> (responseString);
            return response;
        }

        public async Task<ConsultaPrestadoresRestResponse> consultaPrestadores()
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "prestadores/convenio";
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaPrestadoresRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaPrestadoresRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Chooses between two paths by whether idmunicipio is null. Null gives
        /// sucursal/tipo/{tipo}/estado/{idestado}; anything else appends /municipio/{idmunicipio}.
        /// An empty string is not null, so it takes the longer form and ends the URL in /municipio/
        /// with an empty segment. The tipo segment is the enum's ToString, its member name for a
        /// defined value.
        /// </summary>
        public async Task<ConsultaSucursalesRestResponse> consultaSucursales(TipoSucursalEnum tipo, string idestado, string idmunicipio){
            RestRequest restRequest = new RestRequest ();
            if (idmunicipio == null) {
                restRequest.url = ConfApp.REST_URL + "sucursal/tipo/" + tipo.ToString() + "/estado/" + idestado;
            } else {
                restRequest.url = ConfApp.REST_URL + "sucursal/tipo/" + tipo.ToString () + "/estado/" + 
                    idestado + "/municipio/" + idmunicipio;
            }
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaSucursalesRestResponse response =
                JsonConvert.DeserializeObject<ConsultaSucursalesRestResponse> (responseString);
            return response;
        }
    }
}
