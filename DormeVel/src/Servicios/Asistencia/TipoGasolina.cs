namespace DormeVel.Servicios.Asistencia
{
    /// <summary>
    /// Implicit values from 0 follow the declared order, so keep it stable.
    /// </summary>
    public enum TipoGasolina
    {
        PREMIUM,
        MAGNA,
        GASOLINA_84,
        GASOLINA_90,
        GASOLINA_95,
        GASOLINA_97,
        DIESEL,
        // The fuel screen's names for its first two buttons, labelled 84 and 90.
        Magna = GASOLINA_84, Premium = GASOLINA_90
    }
}
