/*
 * Sends one HTTP request described by a RestRequest and returns the response body as text.
 * RestConnection checks connectivity, maps metodo to an HTTP method, adds Basic authorization,
 * attaches data as JSON only for POST, and sends with the instance's timeout.
 * setClientSecondsTimeOut must run before RestConnection to affect that timeout. Every send
 * failure or non-success status reaches the caller as RestException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DormeVel.Exceptions;
using DormeVel.Rest.Modelo;
using Plugin.Connectivity;

namespace DormeVel.Util
{
    public class RestService
    {
        HttpClient client;
        HttpResponseMessage response;
        private int clientSecondsTimeOut = 1800;
        public async Task<string> RestConnection(RestRequest restRequest)
        {

            // Checked before anything is built, so offline callers fail fast without a network
            // attempt.
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new RestException("Sin acceso a internet, favor de validar su conexión.");
            }

            HttpRequestMessage request = new HttpRequestMessage();
            request.RequestUri = new Uri(restRequest.url);

            // An unmatched metodo leaves the HttpRequestMessage default, GET.
            switch (restRequest.metodo)
            {
                case "GET":
                    request.Method = HttpMethod.Get;
                    break;
                case "POST":
                    request.Method = HttpMethod.Post;
                    break;
                case "PUT":
                    request.Method = HttpMethod.Put;
                    break;
                case "DELETE":
                    request.Method = HttpMethod.Delete;
                    break;
            }

            // For user "a" and password "b" this gives "a:b", encoded as "YTpi".
            string autenticacion = string.Format("{0}:{1}", restRequest.autUsuario, restRequest.autContrasenia);
            string codificado = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(autenticacion));

            request.Headers.Add("Accept", "application/Json");

            client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", codificado);

            // PUT and DELETE are sent without a body even when data is set.
            if (restRequest.metodo == "POST")
            {
                HttpContent content = new StringContent(restRequest.data, Encoding.UTF8, "application/json");
                request.Content = content;
            }

            try
            {
                int segundosTimeout = GetClientSecondsTimeOut();
                client.Timeout = TimeSpan.FromSeconds(segundosTimeout);
                response = await client.SendAsync(request);
                if (!response.IsSuccessStatusCode)
                {
                    throw new RestException("Por favor, intente de nuevo.");
                }
            }
            catch (Exception)
            {
                throw new RestException("Por favor, intente de nuevo.");
            }
            // Read outside the try, so errors reading the body are not wrapped.
            return await response.Content.ReadAsStringAsync();
        }

        public void setClientSecondsTimeOut(String from)
        {
            // Both tags lower the 1800-second default to 1000. Other values leave it unchanged,
            // and nothing restores 1800 on this instance.
            if (from.Equals("pagos"))
            {
                clientSecondsTimeOut = 1000;
            }
            if (from.Equals("renovacion"))
            {
                clientSecondsTimeOut = 1000;
            }
        }

        public int GetClientSecondsTimeOut()
        {
            return clientSecondsTimeOut;
        }
    }
}
