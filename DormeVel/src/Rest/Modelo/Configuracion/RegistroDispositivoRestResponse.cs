/*
 * Envelope with codigo and mensaje, plus a plain-string respuesta for device registration.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class RegistroDispositivoRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        public string respuesta { get; set; }
    }
}
