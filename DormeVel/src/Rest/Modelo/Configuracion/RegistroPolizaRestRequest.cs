/*
 * Body for policy registration. It links poliza and inciso to a device through token, uuid and
 * type, and adds an alias and a serial number.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class RegistroPolizaRestRequest
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string token { get; set; }
        public string alias { get; set; }
        public string noSerie { get; set; }
        public string uuid { get; set; }
        public TipoDispositivoEnum tipoDispositivo;
    }
}
