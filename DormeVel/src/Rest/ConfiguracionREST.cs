/*
 * Wraps configuration endpoints: device, policy and phone registration, token request and
 * confirmation, family phones, policy removal, token refresh, version check and terms acceptance.
 * Each method follows one path. It builds a RestRequest from ConfApp.REST_URL plus a relative path
 * and sets the HTTP verb. For POST it attaches a Json.NET body. It then sends the request through
 * a new RestService and deserializes the returned string into the typed response. No instance
 * state is kept, and nothing here enforces an order between calls.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Configuracion;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class ConfiguracionREST
    {
        /// <summary>
        /// Posts the whole registro object as JSON. The reply is parsed with no status check, so a
        /// body that is not JSON surfaces as a Json.NET exception from the await.
        /// </summary>
        public async Task<RegistroDispositivoRestResponse> registroDispositivo(RegistroDispositivoRestRequest registro)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "registro/dispositivo";
            restRequest.metodo = "POST";
			restRequest.data = JsonConvert.SerializeObject(registro); 
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            RegistroDispositivoRestResponse response =
                    JsonConvert.DeserializeObject<RegistroDispositivoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Same flow as registroDispositivo against registro/poliza; the response type is shared
        /// with eliminarPoliza.
        /// </summary>
        public async Task<RegistroPolizaRestResponse> registroPoliza(RegistroPolizaRestRequest registro){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "registro/poliza";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(registro); 
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            RegistroPolizaRestResponse response =
                JsonConvert.DeserializeObject<RegistroPolizaRestResponse> (responseString);
            return response;
        }
       
        /// <summary>
        /// Posts to registro/telefono; this and every phone and token method below return
        /// TelefonoRestResponse.
        /// </summary>
        public async Task<TelefonoRestResponse> registroTelefono(RegistroTelefonoRestRequest registro)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "registro/telefono";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(registro); 
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            TelefonoRestResponse response =
                JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Sends the phone and uuid in the path by PUT with no body. The argument order is telefono
        /// then uuid, the reverse of solicitaToken. Values are joined as given, so telefono null
        /// gives actualiza/telefono/telefono//uuid/...
        /// </summary>
        public async Task<TelefonoRestResponse> actualizaTelefono(string telefono, string uuid)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "actualiza/telefono/telefono/" + telefono+ "/uuid/" + uuid;
            restRequest.metodo = "PUT";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            TelefonoRestResponse response =
                    JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }
        /// <summary>
        /// Requests a token by GET for a uuid and phone; here uuid comes first, both as an argument
        /// and in the path.
        /// </summary>
        public async Task<TelefonoRestResponse> solicitaToken(string uuid, string telefono)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "solicita-token/uuid/" + uuid + "/telefono/" + telefono;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            TelefonoRestResponse response =
                JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }
        /// <summary>
        /// Confirms a token by GET with token and uuid in the path; unlike solicitaToken, this URL
        /// ends in a slash.
        /// </summary>
        public async Task<TelefonoRestResponse> confirmaToken(string token, string uuid)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "confirmar-token/token/" + token + "/uuid/" + uuid + "/";
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            TelefonoRestResponse response =
                JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Posts a family phone using the same RegistroTelefonoRestRequest type as
        /// registroTelefono, only to the registro/telefono-familiar path.
        /// </summary>
        public async Task<TelefonoRestResponse> registroTelefonoFamiliar(RegistroTelefonoRestRequest registro)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "registro/telefono-familiar";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject (registro); 
            RestService service = new RestService ();
            string responseString = await service.RestConnection (restRequest);
            TelefonoRestResponse response =
                    JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Replaces one family phone with another by PUT. It places telActual, telNuevo and uuid in
        /// the path in that order, with no body.
        /// </summary>
        public async Task<TelefonoRestResponse> actualizaTelefonoFamiliar (string telActual, string telNuevo, string uuid)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "actualiza/telefono-familiar/telActual/" + 
                telActual + "/telNuevo/" + telNuevo + "/uuid/" + uuid;
            restRequest.metodo = "PUT";
            RestService service = new RestService ();
            string responseString = await service.RestConnection(restRequest);
            TelefonoRestResponse response =
                    JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Removes a family phone with HTTP DELETE and no body, identifying it by number and uuid
        /// in the path.
        /// </summary>
        public async Task<TelefonoRestResponse> eliminaTelefonoFamiliar (string telefono, string uuid)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "eliminar/telefono-familiar/telefono/" + telefono
                + "/uuid/"+ uuid;
            restRequest.metodo = "DELETE";
            RestService service = new RestService ();
            string responseString = await service.RestConnection (restRequest);
            TelefonoRestResponse response =
                JsonConvert.DeserializeObject<TelefonoRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Policy removal goes by POST with a JSON body, not by DELETE, and reuses
        /// RegistroPolizaRestResponse for the reply.
        /// </summary>
        public async Task<RegistroPolizaRestResponse> eliminarPoliza(EliminarPolizaRestRequest poliza){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "eliminar/poliza";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(poliza); 
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            RegistroPolizaRestResponse response =
                JsonConvert.DeserializeObject<RegistroPolizaRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Posts the token update request to actualiza/token and parses the reply into its own
        /// response type.
        /// </summary>
        public async Task<ActualizacionTokenPolizasRestResponse> actualizarTokenPolizas(ActualizacionTokenPolizasRestRequest
                                                                                         actualizacionToken){
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "actualiza/token";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(actualizacionToken); 
            RestService service = new RestService ();
            string responseString = await service.RestConnection(restRequest);
            ActualizacionTokenPolizasRestResponse response =
                    JsonConvert.DeserializeObject<ActualizacionTokenPolizasRestResponse> (responseString);
            return response;
        }

		/// <summary>
		/// Builds the path from the enum's ToString, which yields the member name for a defined
		/// value and its number otherwise. Renaming an enum member therefore changes the URL sent.
		/// </summary>
		public async Task<VerificacionVersionRestResponse> verificarVersion(TipoDispositivoEnum tipoDispositivo)
		{
			RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "version-info/tipo/" + tipoDispositivo.ToString();
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
			VerificacionVersionRestResponse response = JsonConvert.
				DeserializeObject<VerificacionVersionRestResponse>(responseString);
			return response;
		}

        /// <summary>
        /// Posts the request that reads the current terms acceptance; the same
        /// TerminosCondicionesRequest type also feeds insertarAceptacionTerminosCondiciones.
        /// </summary>
        public async Task<TerminosCondicionesResponse> obtenerAceptacionTerminosCondiciones(TerminosCondicionesRequest request)
        {
            RestRequest restRequest = new RestRequest();
            restRequest.url = ConfApp.REST_URL + "get-terminos-condiciones";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(request);
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            TerminosCondicionesResponse response = JsonConvert.DeserializeObject<TerminosCondicionesResponse>(responseString);
            return response;
        }

        /// <summary>
        /// Posts the same request type to insert-terminos-condiciones to record acceptance; the
        /// reply uses the separate InsertarTerminosCondicionesResponse type.
        /// </summary>
        public async Task<InsertarTerminosCondicionesResponse> insertarAceptacionTerminosCondiciones(TerminosCondicionesRequest request)
        {
            RestRequest restRequest = new RestRequest();
            restRequest.url = ConfApp.REST_URL + "insert-terminos-condiciones";
            restRequest.metodo = "POST";
            restRequest.data = JsonConvert.SerializeObject(request);
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            InsertarTerminosCondicionesResponse response =
                JsonConvert.DeserializeObject<InsertarTerminosCondicionesResponse>(responseString);
            return response;
        }
    }
}
