/*
 * Body for emergency registration. It carries policy, inciso, emergency type, coordinates, phone,
 * push token, agent and device identity. Both enum members are public fields, which Json.NET still
 * serializes.
 */
namespace DormeVel.Rest.Modelo.Emergencia
{
    public class RegistroEmergenciaRestRequest
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public TipoEmergenciaEnum tipoEmergencia;
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string telefono { get; set; }
        public string pushToken { get; set; }
        public string agente { get; set; }
        public string uuid { get; set; }
        public TipoDispositivoEnum tipoDispositivo;
    }
}
