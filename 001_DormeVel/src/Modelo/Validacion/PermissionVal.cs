namespace DormeVel.Modelo.Validacion
{
    /// <summary>
    /// Permission state; ENESPERA is the state between enabled and disabled.
    /// </summary>
    public enum PermissionVal
    {
        HABILITADO,
        DESHABILITADO,
        ENESPERA
    }

    public enum ProviderVal
    {
        isEnabled,
        isNotEnabled,
    }
}
