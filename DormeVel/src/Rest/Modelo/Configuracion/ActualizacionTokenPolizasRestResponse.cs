/*
 * Envelope with codigo and mensaje, plus a plain-string respuesta for the token update.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class ActualizacionTokenPolizasRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        public string respuesta { get; set; }
    }
}
