/*
 * Three values, AVGRUA, AVAUTOMATICA and AVCOLISION, numbered 0 through 2 by default.
 */
namespace DormeVel.Rest.Modelo
{
    public enum AVTipoEnum
    {
        AVGRUA,
        AVAUTOMATICA,
        AVCOLISION
    }
}
