/*
 * Six values numbered 0 to 5 in declaration order, with GRUA as 0.
 */
namespace DormeVel.Servicios.Asistencia
{
    public enum TipoAsistencia
    {
        GRUA,
        AsistenciaVialCorriente,
        AsistenciaVialLlanta,
        Gasolina,
        Cerrajero,
        PREGUNTAS_COLISION
    }
}
