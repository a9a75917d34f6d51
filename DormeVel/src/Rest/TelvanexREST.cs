/*
 * Reads geolocation, speed alarm and movement detection data by GET. All three methods take the
 * same poliza, inciso and vin and join them into the path after a telvanex/ prefix. Each sends
 * through a new RestService and parses the JSON reply into a method-specific type.
 */
using System;
using System.Threading.Tasks;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Telvanex;
using DormeVel.Util;
using Newtonsoft.Json;

namespace DormeVel.Rest
{
    public class TelvanexREST
    {
        /// <summary>
        /// A null vin leaves the URL ending in /vin/, since string concatenation treats null as
        /// empty.
        /// </summary>
        public async Task<ConsultaGeolocalizacionRestResponse> consultaGeolocalizacion(string poliza, string inciso,
            string vin)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "telvanex/geolocalizacion/poliza/" + poliza + "/inciso/" + inciso + "/vin/" + vin;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaGeolocalizacionRestResponse response =
                JsonConvert.DeserializeObject<ConsultaGeolocalizacionRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Differs from consultaGeolocalizacion only in the alarma-velocidad path and its response
        /// type.
        /// </summary>
        public async Task<ConsultaVelocidadRestResponse> consultaVelocidad(string poliza, string inciso,
            string vin)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "telvanex/alarma-velocidad/poliza/" + poliza + "/inciso/" + inciso + "/vin/" + vin;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaVelocidadRestResponse response =
                JsonConvert.DeserializeObject<ConsultaVelocidadRestResponse> (responseString);
            return response;
        }

        /// <summary>
        /// Uses the deteccion-movimiento path. As with its siblings, no status check precedes
        /// deserialization, so a body that is not JSON throws from Json.NET.
        /// </summary>
        public async Task<ConsultaMovimientosRestResponse> consultaMovimientos(string poliza, string inciso,
            string vin)
        {
            RestRequest restRequest = new RestRequest ();
            restRequest.url = ConfApp.REST_URL + "telvanex/deteccion-movimiento/poliza/" + poliza + "/inciso/" + inciso + "/vin/" + vin;
            restRequest.metodo = "GET";
            RestService service = new RestService();
            string responseString = await service.RestConnection(restRequest);
            ConsultaMovimientosRestResponse response =
                JsonConvert.DeserializeObject<ConsultaMovimientosRestResponse> (responseString);
            return response;
        }
    }
}
