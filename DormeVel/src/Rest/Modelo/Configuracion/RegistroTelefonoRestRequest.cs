/*
 * Body for phone registration, pairing a telephone string with the device uuid.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class RegistroTelefonoRestRequest
    {

        public RegistroTelefonoRestRequest()
        {

        }
        
        public string telefono { get; set; }
        public string uuid { get; set; }
    }
}
