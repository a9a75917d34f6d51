/*
 * Three values numbered 0, 1 and 2 in declaration order, so Colision is 2.
 */
namespace DormeVel.Rest.Modelo.Colision
{
    public enum OcurrioEnum
    {
       NA_pega_a_tercero,
       Tercero_pega_NA,
       Colision
    }
}
