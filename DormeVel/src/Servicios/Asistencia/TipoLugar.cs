namespace DormeVel.Servicios.Asistencia
{
    /// <summary>
    /// Implicit values from 0 follow the declared order, so keep it stable.
    /// </summary>
    public enum TipoLugar
    {
        CIUDAD,
        CARRETERA,
        AUTOPISTA,
        // Places in town the screens report from.
        PERIFERICO = CIUDAD, VIALIDAD = CIUDAD, TALLER = CIUDAD
    }
}
