/*
 * IOS is 0 and ANDROID is 1; Android and PlatformAndroid are aliases for 1.
 */
namespace DormeVel.Rest.Modelo
{
    public enum TipoDispositivoEnum
    {
        IOS,
        ANDROID,
        Android = ANDROID, PlatformAndroid = ANDROID
    }
}
