/*
 * Shape of the JSON reply to a geolocation query: a code, a message and a payload. Newtonsoft
 * binds the payload from the "respuesta" key into a Geolocalizacion object.
 */
using System;
using Newtonsoft.Json;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Telvanex;
namespace DormeVel
{
    public class ConsultaGeolocalizacionRestResponse
    {
        public String codigo { get; set; }
        public String mensaje { get; set; }
        [JsonProperty("respuesta")]
        public Geolocalizacion respuesta { get; set; }
    }
}
