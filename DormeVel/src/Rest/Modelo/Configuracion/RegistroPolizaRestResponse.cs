/*
 * Envelope with codigo and mensaje and a plain-string respuesta. It can be filled by
 * deserialization or built in code through the three-argument constructor.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class RegistroPolizaRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        public string respuesta { get; set; }

        /// <summary>
        /// When a public parameterless constructor exists, Json.NET uses it in preference to the
        /// three-argument one.
        /// </summary>
        public RegistroPolizaRestResponse()
        {
        }

        public RegistroPolizaRestResponse(string codigo, string mensaje, string respuesta)
        {
            this.codigo = codigo;
            this.mensaje = mensaje;
            this.respuesta = respuesta;
        }
    }
}
