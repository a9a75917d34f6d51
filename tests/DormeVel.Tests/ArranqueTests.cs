/*
 * Drives the app on the Device.Phone from a new install through its start: the welcome carousel to
 * the main screen and its three tabs, the carousel appearing only on the first launch, and the
 * catalog database being kept, upgraded or copied again. It also checks that an old build is
 * blocked. Each test takes a fresh DispositivoNuevo and checks the start by reading the data
 * folder directly: the stored version through Catalogos and the policies through ConfiguracionDB.
 * Tests in the "Servidor" collection don't run in parallel with each other, which matters because
 * one test changes a process-wide environment variable.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using DormeVel.DB;
using DormeVel.Droid;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>
    /// The app's start on the device: the welcome carousel on a new install, the main screen and
    /// its tabs; then what the start rests on: first and later launch, the catalog database copy
    /// and upgrade, and the version check that blocks an old build.
    /// </summary>
    [Collection("Servidor")]
    public class ArranqueTests
    {
        /// <summary>
        /// Reads the version stored in the catalog database and formats it with the invariant
        /// culture, so the asserts compare against "1.5" with a dot whatever the machine's culture
        /// is.
        /// </summary>
        static string Version(string ruta) => new DormeVel.Catalogos(ruta).obtenerDBVersion().ToString(System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void ArrancaConLaBienvenidaYLuegoLaPantallaPrincipalConSusTresPestanas()
        {
            using var d = new DispositivoNuevo();

            // The data folder is new, so this launch is a first launch and the carousel comes
            // first.
            d.Telefono.Launch();
            Assert.StartsWith("WelcomeActivity", d.Run("screen"));
            Assert.Contains("lblTitle TextView \"Bienvenido a DormeVel\"", d.Run("screen"));
            // Two taps on btn_next reach the last page, where the same button reads "Ir"; the
            // third tap leaves the carousel.
            d.Run("tap btn_next");
            d.Run("tap btn_next");
            Assert.Contains("btn_next Button \"Ir\"", d.Run("screen"));
            d.Run("tap btn_next");

            string principal = d.Run("screen");
            Assert.StartsWith("MainActivity \"Inicio\"", principal);
            // "0*" marks tab 0 as the selected one, matching "page 0 of 3" below.
            Assert.Contains("tabLayout TabLayout 0* 1 2", principal);
            Assert.Contains("page 0 of 3 Inicio", principal);
            Assert.Contains("btnLayaoutGridLayout2 ImageButton", principal);
            d.Run("tab 1");
            Assert.Contains("page 1 of 3 Informacion", d.Run("screen"));
            d.Run("tab 2");
            Assert.Contains("page 2 of 3 PagosPolizas", d.Run("screen"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void LaBienvenidaSaleSoloEnElPrimerArranqueYLaBaseNoSeVuelveACopiar()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            Assert.Equal("1.5", Version(d.Ruta));
            // The policy is written straight into the data folder, so a later copy of the database
            // over it would show up as the policy being lost.
            new ConfiguracionDB(d.Ruta).agregar_poliza("0009999999", "0001", "Auto", "3VWFE21C04M000009", "Ana", "Ruiz", "Paz", 0, "");

            // Back leads to the home screen, and the second Launch on the same Phone is a later
            // launch of the same install.
            d.Run("back");
            Assert.StartsWith("home screen", d.Run("screen"));
            d.Telefono.Launch();

            Assert.StartsWith("MainActivity", d.Run("screen"));
            // No WelcomeActivity among the activities shows that the carousel was skipped on this
            // launch.
            Assert.DoesNotContain(d.Telefono.Activities, a => a is WelcomeActivity);
            Assert.Equal("0009999999", new ConfiguracionDB(d.Ruta).obtener_polizas().Single().Poliza);

            // The phone started again on the same install.
            using (var otraVez = new Device.Phone(d.Ruta))
            {
                // A second Phone on the same folder starts the same install again; the single
                // policy still being there shows the database was not copied over.
                otraVez.Launch();
                Assert.StartsWith("MainActivity", otraVez.Run("screen"));
            }
            Assert.Equal("0009999999", new ConfiguracionDB(d.Ruta).obtener_polizas().Single().Poliza);

            // And with the device and phone registered while the server can't be reached.
            var configuracion = new ConfiguracionDB(d.Ruta);
            // Replacing the device registration and storing a phone number means the start finds
            // both already registered.
            configuracion.eliminar_dispositivo();
            configuracion.agregar_dispositivo(new DormeVel.DB.Entities.RegistroDispositivo("u", "t", 1));
            new TelefonoConf(d.Ruta).respladarTelefono("987000555");
            string servidor = System.Environment.GetEnvironmentVariable("DORMEVEL_REST_URL");
            // Points DORMEVEL_REST_URL at an address where the test expects no server to answer,
            // so that start-up requests to the insurer fail.
            System.Environment.SetEnvironmentVariable("DORMEVEL_REST_URL", "http://127.0.0.1:9/");
            // The variable is process-wide, so the finally block puts it back even when an assert
            // fails; otherwise later tests would keep the unreachable address.
            try
            {
                using var sinServidor = new Device.Phone(d.Ruta);
                sinServidor.Launch();
                // The wait gives the failing requests time to end before the screen and the crash
                // list are read.
                sinServidor.Run("wait 500");
                Assert.StartsWith("MainActivity", sinServidor.Run("screen"));
                Assert.Empty(sinServidor.Crashes);
            }
            finally { System.Environment.SetEnvironmentVariable("DORMEVEL_REST_URL", servidor); }
        }

        [Fact]
        public void UnaBaseViejaSeActualizaConservandoLosDatosYUnaBaseBorradaSeCopia()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            new ConfiguracionDB(d.Ruta).agregar_poliza("0009999999", "0001", "Auto", "3VWFE21C04M000009", "Ana", "Ruiz", "Paz", 0, "");
            // Lowering the stored version below the app's version makes this look like an old
            // install, and the policy added before it must survive the upgrade.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(d.Ruta, "dormevel.db3")))
                db.Execute("UPDATE DatabaseInfo SET Version = '1.0' WHERE id = 1");

            // The start path runs without the launcher. SplashLoading not appearing and the policy
            // still being present show that the upgrade keeps the data.
            d.Run("start MainActivity");
            Assert.Equal("1.5", Version(d.Ruta));
            Assert.Equal("0009999999", new ConfiguracionDB(d.Ruta).obtener_polizas().Single().Poliza);
            Assert.DoesNotContain(d.Telefono.Activities, a => a is SplashLoading);

            // A device whose culture writes a decimal comma stores the version as the check reads it.
            CultureInfo cultura = CultureInfo.CurrentCulture;
            // es-ES writes 1.5 as "1,5". guardarDBVersion runs under that culture, and the
            // read-back must still be "1.5", so the stored value doesn't depend on the device's
            // culture.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            try { new DormeVel.Catalogos(d.Ruta).guardarDBVersion(d.Ruta); }
            finally { CultureInfo.CurrentCulture = cultura; }
            Assert.Equal("1.5", Version(d.Ruta));

            // With the database file gone, the next start has to copy it again at the current
            // version.
            File.Delete(Path.Combine(d.Ruta, "dormevel.db3"));
            d.Run("start MainActivity");
            Assert.Equal("1.5", Version(d.Ruta));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void UnaVersionViejaQuedaBloqueadaHastaActualizar()
        {
            using var d = new DispositivoNuevo();
            // A VersionCode below what the version check accepts sends the first launch to
            // PantallaBloqueo instead of the carousel.
            d.Telefono.VersionCode = 111;
            d.Telefono.Launch();

            string bloqueo = d.Run("screen");
            Assert.StartsWith("PantallaBloqueo", bloqueo);
            Assert.Contains("TextViewBloqueo TextView \"" + DormeVel.ResX.RecursosApp.VerificacionVersionMjeForzoso + "\"", bloqueo);
            // Back doesn't leave the block screen; the only way out is the button, whose tap sends
            // a VIEW intent to the store page.
            d.Run("back");
            Assert.StartsWith("PantallaBloqueo", d.Run("screen"));
            Assert.Contains("sent VIEW https://play.google.com/store/apps/details?id=", d.Run("tap btnbloqueoDormevel"));
        }
    }
}
