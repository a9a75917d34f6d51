/*
 * Holds a device's token, identifier and device type as plain read-write properties over private
 * fields, with no validation or defaults.
 */
using DormeVel.Rest.Modelo;

namespace DormeVel.Modelo.Configuracion
{
    public class Dispositivo
    {
        private string token;
        private string uuid;
        private TipoDispositivoEnum tipo;

        public string Token { get => token; set => token = value; }
        public string Uuid { get => uuid; set => uuid = value; }
        public TipoDispositivoEnum Tipo { get => tipo; set => tipo = value; }
    }
}
