/*
 * Body for policy renewal. It has the same fields as RegistroPolizaRestRequest, plus an integer
 * validar and a vigencia string; tipoDispositivo stays a public field.
 */
namespace DormeVel.Rest.Modelo.Poliza
{
    public class PolizaRenovar
    {
        public string poliza { get; set; }

        public string inciso { get; set; }

        public string token { get; set; }

        public string alias { get; set; }

        public string noSerie { get; set; }

        public string uuid { get; set; }

        public TipoDispositivoEnum tipoDispositivo;

        public int validar { get; set; }

        public string vigencia { get; set; }
    }
}
