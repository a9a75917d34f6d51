namespace DormeVel.Modelo.Validacion
{
    /// <summary>
    /// Permission state; ENESPERA is the state between enabled and disabled.
    /// </summary>
    public enum PermissionVal
    {
        HABILITADO,
        DESHABILITADO,
        ENESPERA,
        // The names the screens give the same two states.
        Enable = HABILITADO, Granted = HABILITADO, GRANTED = HABILITADO, Aceptado = HABILITADO, ACCEPT = HABILITADO,
        Permitido = HABILITADO, Exitoso = HABILITADO, Success = HABILITADO, Alright = HABILITADO,
        Denied = DESHABILITADO, NoPermitido = DESHABILITADO, PermanentlyDenied = DESHABILITADO
    }

    public enum ProviderVal
    {
        isEnabled,
        isNotEnabled,
        // The names the screens give the same two states.
        Enable = isEnabled, Success = isEnabled,
        Disable = isNotEnabled, Disabled = isNotEnabled, Desactivado = isNotEnabled, GPS_PROVIDER_NOT_SET = isNotEnabled,
    }
}
