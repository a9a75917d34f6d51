/*
 * Holds the assistance result: report, provider id and name, and estimated time, all as strings.
 */
namespace DormeVel.Rest.Modelo.Asistencia
{
    public class RespuestaAVQ
    {
        public string reporte { get; set; }
        public string idProv { get; set; }
        public string nombreProv { get; set; }
        public string tiempoEstimado { get; set; }
    }
}
