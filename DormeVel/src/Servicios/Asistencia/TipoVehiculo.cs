/*
 * Four distinct values 0–3; AUTOMOVIL is an alias equal to AUTO_MOTO (0).
 */
namespace DormeVel.Servicios.Asistencia
{
    public enum TipoVehiculo
    {
        AUTO_MOTO,
        PICK_UP,
        PICK_UP_CARGA,
        CAMION,
        AUTOMOVIL = AUTO_MOTO
    }
}
