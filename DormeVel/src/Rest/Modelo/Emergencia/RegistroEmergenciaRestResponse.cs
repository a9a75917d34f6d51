/*
 * Envelope with codigo and mensaje, plus a plain-string respuesta for emergency registration.
 */
namespace DormeVel.Rest.Modelo.Emergencia
{
    public class RegistroEmergenciaRestResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        public string respuesta { get; set; }
    }
}
