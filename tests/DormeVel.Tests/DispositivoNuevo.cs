using System;
using Device;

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

        public void Dispose()
        {
            Telefono.Dispose();
            datos.Dispose();
        }
    }
}
