/*
 * Body for terms and conditions: push token, device identifier and phone, all strings.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class TerminosCondicionesRequest
    {
        public string token { get; set; }
        public string dispositivo { get; set; }
        public string telefono { get; set; }
    }
}
