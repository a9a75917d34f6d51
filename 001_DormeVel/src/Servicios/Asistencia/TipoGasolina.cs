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
        DIESEL
    }
}
