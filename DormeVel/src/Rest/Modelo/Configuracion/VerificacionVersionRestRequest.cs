/*
 * Body for a version check: device type, and the version as a string.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class VerificacionVersionRestRequest
    {
        public TipoDispositivoEnum tipoDispositivo { get; set; }
        public string version { get; set; }
    }
}
