namespace DormeVel.Servicios.Asistencia
{
    /// <summary>
    /// Implicit values from 0 follow the declared order, so keep it stable.
    /// </summary>
    public enum TipoTransmicion
    {
        ESTANDAR,
        AUTOMATICO,
        // The tow screen's names: a car that can be put in neutral by hand has a standard gearbox.
        AUTOMATICA = AUTOMATICO, CAMBIO_NEUTRAL = ESTANDAR
    }
}
