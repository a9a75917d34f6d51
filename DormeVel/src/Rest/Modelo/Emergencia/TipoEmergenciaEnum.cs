/*
 * Five distinct values 0–4; the three trailing names are aliases, so ASISTENCIA equals
 * ASISTENCIA_VIAL (1).
 */
namespace DormeVel.Rest.Modelo.Emergencia
{
    public enum TipoEmergenciaEnum
    {
      EMERGENCIA,
      ASISTENCIA_VIAL,
      GRUA,
      CERRAJERO,
      ROBO,
      ASISTENCIA = ASISTENCIA_VIAL, ASISTENCIA_GRUAS = GRUA, SERVICIO_CERRAJERO = CERRAJERO
    }
}
