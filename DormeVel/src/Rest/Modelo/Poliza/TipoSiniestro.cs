/*
 * The values are set explicitly as ABIERTO 1 and CERRADO 0, so default(TipoSiniestro) is CERRADO.
 */
namespace DormeVel.Rest.Modelo.Poliza
{
    public enum TipoSiniestro
    {
        ABIERTO = 1,
        CERRADO = 0
    }
}
