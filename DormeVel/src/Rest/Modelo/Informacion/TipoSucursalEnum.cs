/*
 * Three values numbered 0, 1 and 2 by declaration order, with no aliases.
 */
namespace DormeVel.Rest.Modelo.Informacion
{
    public enum TipoSucursalEnum
    {
       CRISTALERA,
       OFICINA,
       TALLER_AGENCIA
    }
}
