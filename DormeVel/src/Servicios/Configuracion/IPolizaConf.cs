/*
 * A contract for managing Poliza records, identified by poliza and inciso strings when editing or
 * deleting. Adding, deleting and the two renewal calls are async and carry device type, uuid or
 * token, while editing, listing and backing up one Poliza are synchronous. renovarPolizas yields a
 * string, and renovarPoliza yields a PolizaConDetalle for a single Poliza.
 */
using DormeVel.Modelo.Configuracion;
using DormeVel.Modelo.Informacion;
using DormeVel.Rest.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Configuracion
{
    public interface IPolizaConf
    {
        Task agregarPoliza(Poliza poliza);
        void editarPoliza(string poliza, string inciso,
             string alias, string nombre, string aPaterno, string aMaterno);
        Task eliminarPoliza(string poliza, string inciso, string uuid);
        List<Poliza> obtenerPolizas();
        void respladarPoliza(Poliza poliza);
        Task<string> renovarPolizas(TipoDispositivoEnum tipoDispositivo, string Uuid, string token);
        Task<PolizaConDetalle> renovarPoliza(Poliza poliza, TipoDispositivoEnum tipoDispositivo, string Uuid, string token);
    }
}
