/*
 * Three values, V, MC and AMEX, numbered 0 to 2; the trailing comma is legal C#.
 */
namespace DormeVel.Servicios.Pagos
{
    public enum TipoTarjetaPago
    {
        V,
        MC,
        AMEX,
    }
}
