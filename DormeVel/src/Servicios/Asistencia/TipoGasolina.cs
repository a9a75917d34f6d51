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
        // The fuel screen's names for its buttons, in the order it labels them: 84, 90, 95, 97.
        Magna = GASOLINA_84, Premium = GASOLINA_90, GAS_OTRO = GASOLINA_95, GAS_95 = GASOLINA_97
    }
}
