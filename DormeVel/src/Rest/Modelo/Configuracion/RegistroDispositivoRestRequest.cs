/*
 * Body for device registration: push token, uuid, and device type held as a public field.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class RegistroDispositivoRestRequest
    {
        public string token { get; set; }

        public string uuid { get; set; }

        public TipoDispositivoEnum tipoDispositivo;
    }
}
