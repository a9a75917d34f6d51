/*
 * Gives two shapes for push-token updates. One is keyed only by the device uuid; the other also
 * names a policy and inciso.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class ActualizacionTokenPolizasRestRequest
    {
        public string uuid { get; set; }
        public string token { get; set; }
    }

    public class PolizaActualizacionToken
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string uuid { get; set; }
        public string token { get; set; }
        
    }
}
