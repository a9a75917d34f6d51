/*
 * Sends emergency and assistance requests by POST. Each method serializes its argument to JSON,
 * sends it through a fresh RestService and parses the reply into its response type.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.Util;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo.Asistencia;

namespace DormeVel.Rest
{
    public class EmergenciaREST
    {
        /// <summary>
        /// Posts to emergencia-asistencia; its request and reply types differ from the two methods
        /// below.
        /// </summary>
        public async Task<RegistroEmergenciaRestResponse> registroEmergencia(RegistroEmergenciaRestRequest emergencia)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "emergencia-asistencia";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(emergencia); 
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            RegistroEmergenciaRestResponse response =
                JsonConvert.DeserializeObject<RegistroEmergenciaRestResponse> (responseString);
            return response;
        }
			
		/// <summary>
		/// Posts DatosAVQRestRequest to the avq path.
		/// </summary>
		public async Task<DatosAVQRestResponse> asistenciaAVQ(DatosAVQRestRequest datosAVQ)
		{
			RestRequest restRequest = new RestRequest ();
			restRequest.url = ConfApp.REST_URL + "avq";
			restRequest.metodo = "POST";
			restRequest.data = JsonConvert.SerializeObject(datosAVQ); 
			RestService service = new RestService();
			string responseString = await service.RestConnection(restRequest);
			DatosAVQRestResponse response =
				JsonConvert.DeserializeObject<DatosAVQRestResponse> (responseString);
			return response;
		}

		/// <summary>
		/// Takes the same DatosAVQRestRequest and returns the same DatosAVQRestResponse as
		/// asistenciaAVQ, differing only in posting to colision. A change to either model type
		/// therefore affects both calls.
		/// </summary>
		public async Task<DatosAVQRestResponse> colision(DatosAVQRestRequest datosAVQ)
		{
			RestRequest restRequest = new RestRequest ();
			restRequest.url = ConfApp.REST_URL + "colision";
			restRequest.metodo = "POST";
			restRequest.data = JsonConvert.SerializeObject(datosAVQ); 
			RestService service = new RestService();
			string responseString = await service.RestConnection(restRequest);
			DatosAVQRestResponse response =
				JsonConvert.DeserializeObject<DatosAVQRestResponse> (responseString);
			return response;
		}
			
    }
}
