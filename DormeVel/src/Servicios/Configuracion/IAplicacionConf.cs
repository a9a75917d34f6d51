/*
 * A contract for application setup: async registration of a Dispositivo, a token update and a
 * version check that takes an int version and a TipoDispositivoEnum, synchronous bool checks of
 * policy and phone state, and an async read and insert of terms acceptance.
 */
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Configuracion;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Configuracion
{
    public interface IAplicacionConf
    {
        Task registroDispositivo(Dispositivo dispositivo);
        bool validaPoliza();
        bool validaTelefono();
        bool confirmacionTelefono();
        Task<bool> actualizacionTokenPolizas(string token, string uid);
        Task<VerificacionVersion> verificacionVersion(int version, TipoDispositivoEnum tipoDispositivo);
        Task<bool> obtenerAceptacionTerminosCondiciones();
        Task insertarAceptacionTerminosCondiciones();
    }
}
