/*
 * Reads policy and claim data by GET, each keyed by poliza and inciso in the path, and validates
 * renewals by POST. Every method builds its URL from ConfApp.REST_URL, sends it through a new
 * RestService and deserializes the reply into its own response type. Only renovacionPoliza changes
 * the client timeout.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class PolizaREST
    {
        public PolizaREST ()
        {
        }

        /// <summary>
        /// Values are joined as given, so a null inciso leaves the URL ending in /inciso/.
        /// </summary>
        public async Task<ConsultaPolizaRestResponse> consultaPoliza(string poliza, string inciso){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "consulta-poliza/poliza/" + poliza + "/inciso/" + inciso;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaPolizaRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaPolizaRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Same poliza and inciso keys as consultaPoliza, sent to the consulta-siniestros path.
        /// </summary>
        public async Task<ConsultaSiniestroRestResponse> consultaSiniestro(string poliza, string inciso){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "consulta-siniestros/poliza/" + poliza + "/inciso/" + inciso;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaSiniestroRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaSiniestroRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Adds the reporte value as a third segment after poliza and inciso.
        /// </summary>
        public async Task<DetalleSiniestroRestResponse> detalleSiniestro(string poliza, string inciso, string reporte){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "detalle-siniestro/poliza/" + poliza + "/inciso/" + inciso + "/reporte/" + reporte;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            DetalleSiniestroRestResponse response =
                    JsonConvert.DeserializeObject<DetalleSiniestroRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Uses the same poliza and inciso keys as consultaSiniestro, but a separate path and
        /// response type for the open claim.
        /// </summary>
        public async Task<ConsultaSiniestroAbiertoRestResponse> consultaSiniestroAbierto(string poliza, string inciso){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "consulta-siniestro-abierto/poliza/" + poliza + "/inciso/" + inciso;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaSiniestroAbiertoRestResponse response =
                    JsonConvert.DeserializeObject<ConsultaSiniestroAbiertoRestResponse> (responseString);
            return response;
        }

        public async Task<RenovacionPolizaRestResponse> renovacionPoliza(RenovacionPolizaRestRequest renovacionPolizaRestRequest){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "valida/renovacion";
            restRequest.metodo = "POST";
            // Only the polizas member is serialized, so the body is that value's JSON, not the
            // wrapping request object.
            restRequest.data = JsonConvert.SerializeObject(renovacionPolizaRestRequest.polizas); 
            RestService service = new RestService();
            // Set on this instance before RestConnection so it applies to this send; no other call
            // in this file sets it.
            service.setClientSecondsTimeOut("renovacion");
            string responseString = await service.RestConnection(restRequest);
            RenovacionPolizaRestResponse response =
                    JsonConvert.DeserializeObject<RenovacionPolizaRestResponse> (responseString);
            return response;
        }
    }
}
