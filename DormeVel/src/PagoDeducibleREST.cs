/*
 * Client for the deductible-payment service calls. Each method builds a RestRequest, sends it
 * through a new RestService, and deserializes the returned JSON text into its response type with
 * Newtonsoft. The claim-list call uses the general base URL and sets no credentials. The valuation
 * and payment calls use the payment base URL with the payment user and password. Nothing is cached
 * or shared between calls.
 */
using System;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.PagoDeducible;
using DormeVel.Util;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace DormeVel
{
    public class PagoDeducibleREST
    {
        public PagoDeducibleREST()
        {

        }

        public async Task<ListaSiniestrosRestResponse> consultaListaSiniestros(string poliza, string inciso)
        {
            RestRequest restRequest = new RestRequest();
            // Poliza and inciso are appended as path segments without escaping, so they must
            // already be URL-safe text.
            restRequest.url = ConfApp.REST_URL + "siniestros/pago/poliza/" + poliza + "/inciso/" + inciso;
            restRequest.metodo = "GET";

            RestService restService = new RestService();
            ListaSiniestrosRestResponse restResponse = JsonConvert.DeserializeObject<ListaSiniestrosRestResponse>(await restService.RestConnection(restRequest));
            return restResponse;
        }

        public async Task<ConsultaPagoRestResponse> consultaValuacion(String siniestro)
        {
            RestRequest restRequest = new RestRequest();
            // The claim number is placed in the path as given, like the segments in the claim-list
            // call.
            restRequest.url = ConfApp.REST_URL_PAGO + "deducible/consulta-pago/siniestro/" + siniestro;
            restRequest.metodo = "GET";
            restRequest.autUsuario = ConfApp.REST_USER_PAGO;
            restRequest.autContrasenia = ConfApp.REST_PASS_PAGO;
            RestService restService = new RestService();
            return JsonConvert.DeserializeObject<ConsultaPagoRestResponse>(await restService.RestConnection(restRequest));
        }

        public async Task<ReciboDeducibleRestResponse> deduciblePago(ReciboDeducibleRestRequest pagoDeducible)
        {
            RestRequest restRequest = new RestRequest();
            restRequest.url = ConfApp.REST_URL_PAGO + "deducible/pago";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(pagoDeducible);
            restRequest.autUsuario = ConfApp.REST_USER_PAGO;
            restRequest.autContrasenia = ConfApp.REST_PASS_PAGO;

            RestService restService = new RestService();
            // Only the payment POST selects the "pagos" timeout profile before sending; the two
            // GET calls keep the service's default timeout.
            restService.setClientSecondsTimeOut("pagos");
            ReciboDeducibleRestResponse response = JsonConvert.DeserializeObject<ReciboDeducibleRestResponse>(await restService.RestConnection(restRequest));
            return response;
        }
    }
}
