/*
 * Envelope that pairs codigo and mensaje with a RespuestaAVQ result.
 */
namespace DormeVel.Rest.Modelo.Asistencia
{
    public class DatosAVQRestResponse
    {
        public string codigo { get; set; }
        public string mensaje { get; set; }
        public RespuestaAVQ respuesta { get; set; }
    }
}
