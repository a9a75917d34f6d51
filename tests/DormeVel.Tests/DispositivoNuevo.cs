using System;
using System.Threading.Tasks;
using Device;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Servicios.Configuracion;

namespace DormeVel.Tests
{
    /// <summary>
    /// The phone on a new data folder (a new install), with the app pointed at the fixture's
    /// server; removed afterwards. For the tests in the "Servidor" collection.
    /// </summary>
    public sealed class DispositivoNuevo : IDisposable
    {
        readonly DatosTemporales datos = new DatosTemporales();

        public DispositivoNuevo()
        {
            Telefono = new Phone(datos.Ruta);
        }

        public Phone Telefono { get; }
        public string Ruta => datos.Ruta;

        public string Run(string comando) => Telefono.Run(comando);

        /// <summary>Starts the app and leaves the welcome carousel: the main screen is shown.</summary>
        public string Principal()
        {
            Telefono.Launch();
            Run("tap btn_skip");
            return Run("screen");
        }

        /// <summary>The phone's Android id, the uuid the app sends with its own requests.</summary>
        public string Uuid => Android.Provider.Settings.Secure.GetString(null, Android.Provider.Settings.Secure.AndroidId);

        /// <summary>Registers the policy on the insurer (for this phone, unless another uuid is given) and in the app's data, through the core's own service.</summary>
        public void RegistrarPoliza(string numero, string inciso, string digitos, string alias = "Auto", string nombre = "Ana", string aPaterno = "Ruiz", string aMaterno = "Paz", string uuid = null)
        {
            var poliza = new Poliza
            {
                Numero = numero, Inciso = inciso, Alias = alias, NoSerie = digitos, Nombre = nombre, APaterno = aPaterno, AMaterno = aMaterno,
                Token = "t", Uuid = uuid ?? Uuid, TipoDispositivo = TipoDispositivoEnum.ANDROID
            };
            Task.Run(() => new PolizaConf(Ruta).agregarPoliza(poliza)).GetAwaiter().GetResult();
        }

        /// <summary>Registers the phone, unless one is stored, and confirms it with the code the server sent when asked.</summary>
        public void RegistrarTelefono(ServidorFixture servidor, string numero, bool confirmado)
        {
            string uuid = Uuid;
            Task.Run(async () =>
            {
                var telefono = new TelefonoConf(Ruta);
                if (telefono.obtener_telefono() == null) await telefono.agregarTelefono(numero, uuid);
                if (confirmado) await telefono.confirmarToken(servidor.UltimoCodigo(numero), uuid);
            }).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Telefono.Dispose();
            datos.Dispose();
        }
    }
}
