/*
 * Client for the policy-payment service, with two methods. consultaPoliza GETs payment data for a
 * policy and inciso; polizaPago POSTs a card payment. Each builds a RestRequest against
 * ConfApp.REST_URL_PAGO with the payment credentials, sends it through a new RestService, and
 * deserializes the JSON reply into the PagoPoliza models.
 */
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.PagoPoliza;
using DormeVel.Util;
using System;



using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class PagoPolizaREST
    {
        public PagoPolizaREST()
        {

        }
        public async Task<ConsultaPagoRestResponse> consultaPoliza(string poliza,string inciso)
        {
            RestRequest r = new RestRequest();
            // Example: with poliza "123" and inciso "1", the URL is REST_URL_PAGO followed by
            // "poliza/consulta-pago/poliza/123/inciso/1".
            r.url = ConfApp.REST_URL_PAGO + "poliza/consulta-pago/poliza/"+poliza + "/inciso/"+inciso;
            r.metodo = "GET";
            // Replaces the default credentials set by RestRequest's field initializers with the
            // payment-service pair.
            r.autUsuario = ConfApp.REST_USER_PAGO;
            r.autContrasenia = ConfApp.REST_PASS_PAGO;
            RestService restService = new RestService();
            // This resolves to PagoPoliza.ConsultaPagoRestResponse, the namespace imported in this
            // file, not the PagoDeducible class of the same name.
            ConsultaPagoRestResponse cons = JsonConvert.DeserializeObject<ConsultaPagoRestResponse>(await restService.RestConnection(r));
            return cons;
        }

        public async Task<PolizaPagoRestResponse> polizaPago(PolizaPagoRestRequest polizaPago)
        {
            RestRequest r = new RestRequest();
            r.url = ConfApp.REST_URL_PAGO + "poliza/pago";

            r.metodo = "POST";
            // No data is set for the GET above; only this POST carries a JSON body.
            r.data = JsonConvert.SerializeObject(polizaPago);
            r.autUsuario = ConfApp.REST_USER_PAGO;
            r.autContrasenia = ConfApp.REST_PASS_PAGO;
            RestService restService = new RestService();
            // The timeout is set on this RestService instance before RestConnection runs;
            // consultaPoliza does not set it.
            restService.setClientSecondsTimeOut("pagos");
            PolizaPagoRestResponse pango = JsonConvert.DeserializeObject<PolizaPagoRestResponse>(await restService.RestConnection(r));
            return pango;
        }
    }
}
