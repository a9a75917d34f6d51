/*
 * Drives the app on a simulated device through text commands sent with Run, where "screen" returns
 * a text dump of the current screen that the tests search for widget ids, values and dialog texts.
 * Each test creates its own DispositivoNuevo, opens the main screen with Principal, and seeds
 * policies, phone or PIN either through helper calls on the device or directly through the
 * configuration classes on its data folder, d.Ruta. Three static helpers script the family-phone
 * form, the family-phone list and the PIN login that opens tracking. Results are checked on screen
 * and, where storage matters, by reading back the same configuration classes.
 */
using System.Threading.Tasks;
using DormeVel.DB;
using DormeVel.Droid;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.ResX;
using DormeVel.Servicios.Configuracion;
using Newtonsoft.Json;
using Xunit;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Tests
{
    /// <summary>
    /// On the device: family phones, vehicle tracking, the web pages and push (registration,
    /// notifications and what tapping one opens). Policies, phone and PIN are set up through the
    /// core's services once the app has made its database.
    /// </summary>
    [Collection("Servidor")]
    public class FamiliaresRastreoWebPushTests
    {
        /// <summary>
        /// Fixture shared across the "Servidor" xUnit collection, so the tests in this class run
        /// one after another with the other classes in that collection; here it is only needed by
        /// RegistrarTelefono.
        /// </summary>
        readonly ServidorFixture servidor;

        /// <summary>
        /// xUnit passes the collection fixture to this constructor for each new test instance.
        /// </summary>
        public FamiliaresRastreoWebPushTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Opens the add/edit form for a family phone with the given action, types the number, taps
        /// add and returns the resulting screen dump so callers can look for the dialog text.
        /// objeto is appended to the start command as it stands, so for "editar" it carries the
        /// object= argument with the phone being edited; with the default "" the command only gains
        /// a trailing space.
        /// </summary>
        static string Familiar(DispositivoNuevo d, string accion, string numero, string objeto = "")
        {
            d.Run("start ConfiguracionNotificarFamiliaresAgregarEditar accion=" + accion + " titulo=Telefono " + objeto);
            d.Run("type TxtDigitos " + numero);
            d.Run("tap btnAgregarTelefono");
            return d.Run("screen");
        }

        /// <summary>
        /// Opens the family-phone list with the given action, passing the phones currently stored
        /// in d.Ruta as JSON in the object= argument. Double quotes become single quotes so the
        /// JSON has the same form as the hand-written object={id:1,NoTelefono:'911111111'}
        /// argument; the list is read at call time, so it reflects edits made earlier in the same
        /// test.
        /// </summary>
        static string Lista(DispositivoNuevo d, string accion) => d.Run("start ConfiguracionNotificarFamiliaresLista accion=" + accion + " titulo=Lista object="
            + JsonConvert.SerializeObject(new TelefonoFamiliarConf(d.Ruta).obtener_telefonos_familiares()).Replace('"', '\''));

        /// <summary>
        /// Starts the PIN login screen, types the PIN and taps enter; nothing is returned, so
        /// callers read the screen afterwards. With an empty nip the type command gets no text
        /// after the field id.
        /// </summary>
        static void Entrar(DispositivoNuevo d, string nip)
        {
            d.Run("start EnckontrackInicioSesion");
            d.Run("type TelvanexTextViewNIP " + nip);
            d.Run("tap btnIngresarNip");
        }

        [Fact]
        public void TelefonoFamiliarSeAgregaEditaYElimina()
        {
            // using disposes the device when the test ends, whether it passes or fails.
            using var d = new DispositivoNuevo();
            d.Principal();

            // Adds 911111111 and expects the added message; the dialog has to be dismissed before
            // the list can be opened.
            Assert.Contains(RecursosApp.MensajeTelefonoAgregado, Familiar(d, "agregar", "911111111"));
            d.Run("dialog positive");
            // In "editar" mode, picking row 0 opens the form prefilled with that row's number, as
            // the next check shows.
            Lista(d, "editar");
            d.Run("pick lvConfTelefonosFamiliaresLista 0");
            Assert.Contains("TxtDigitos EditText \"911111111\"", d.Run("screen"));
            d.Run("type TxtDigitos 933333333");
            d.Run("tap btnAgregarTelefono");
            Assert.Contains(RecursosApp.MensajeTelefonoActualizado, d.Run("screen"));
            d.Run("dialog positive");
            // The closing bracket right after row 0 means the list holds one row, so the edit
            // replaced the entry instead of adding a second one.
            Assert.Contains("lvConfTelefonosFamiliaresLista ListView [0 \"933333333\"]", d.Run("screen"));

            Lista(d, "eliminar");
            Assert.Contains("lvConfTelefonosFamiliaresLista ListView [0 \"933333333\"]", d.Run("screen"));
            d.Run("pick lvConfTelefonosFamiliaresLista 0");
            // The confirmation text ends with the number and a question mark; only the positive
            // answer goes on to delete.
            Assert.Contains(RecursosApp.MensajeConfirmarEliminarTelefono + " 933333333?", d.Run("screen"));
            d.Run("dialog positive");
            Assert.Contains(RecursosApp.MensajeTelefonoEliminado, d.Run("screen"));
            // The last check reads storage, not the screen: after deletion no family phone is
            // left.
            Assert.Empty(new TelefonoFamiliarConf(d.Ruta).obtener_telefonos_familiares());
        }

        [Fact]
        public void TelefonoFamiliarCortoRepetidoOIgualNoSeGuarda()
        {
            using var d = new DispositivoNuevo();
            d.Principal();

            // Eight digits, 91111111, are refused with the length message, while the nine-digit
            // 911111111 on the next call is saved.
            Assert.Contains(RecursosApp.MensajeLongitudTelefono, Familiar(d, "agregar", "91111111"));
            Familiar(d, "agregar", "911111111");
            // The duplicate-add message is compared as literal text rather than through a
            // resource.
            Assert.Contains("El teléfono familiar ya está registrado.", Familiar(d, "agregar", "911111111"));
            // Editing entry id 1 to its own number is still refused as an existing phone.
            Assert.Contains(RecursosApp.ErrorTelefonoExistente, Familiar(d, "editar", "911111111", "object={id:1,NoTelefono:'911111111'}"));
            // Of the length, duplicate and edit attempts, only the one valid add reached storage.
            Assert.Single(new TelefonoFamiliarConf(d.Ruta).obtener_telefonos_familiares());
        }

        [Fact]
        public async Task RastreoEntraConElNipYMuestraPosicionYMovimientos()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // A policy and the PIN 4321 are written straight to storage before logging in; the
            // PIN's other two arguments are passed as they stand.
            d.RegistrarPoliza("1234567", "2", "13579", "Auto2");
            new NIPConf(d.Ruta).agregarNIP("4321", "1", "azul");

            Entrar(d, "4321");
            // The correct PIN lands on the tabbed tracking screen with the geolocation title on
            // tab 0.
            Assert.Contains("tabs TabLayout 0* \"" + RecursosApp.Geolocalizacion + "\"", d.Run("screen"));
            d.Run("tap img_btn_telvanexalarma_red");
            // The position map shows a marker labelled with the reading's time at its coordinates.
            Assert.Contains("marker \"14/12/2026 09:30\" (-12.0464, -77.0428)", d.Run("screen"));
            d.Run("back");
            d.Run("tab 1");
            d.Run("tap BotonRojo");
            string movimientos = d.Run("screen");
            // Tapping BotonRojo on tab 1 opens the movements detail screen, whose dump starts with
            // its activity name.
            Assert.StartsWith("EnckontrackDeteccionDetalles", movimientos);
            Assert.Contains("marker \"14/12/2026 - 03:24\" (-12.048, -77.04)", movimientos);
            d.Run("back");
            // The two backs leave the movements detail and then tracking, returning to the main
            // screen.
            d.Run("back");
            Assert.StartsWith("MainActivity", d.Run("screen"));
        }

        [Fact]
        public async Task RoboSeReportaDesdeSuPestanaYDesdeSuDetalle()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.RegistrarPoliza("1234567", "2", "13579", "Auto2");
            // The phone is registered as confirmed (true), which reporting needs; the no-PIN test
            // registers it unconfirmed and gets the confirmation warning instead.
            d.RegistrarTelefono(servidor, "987222333", true);
            new NIPConf(d.Ruta).agregarNIP("4321", "1", "azul");
            var detalle = new PolizaDetalle(d.Ruta);

            Entrar(d, "4321");
            d.Run("tab 2");
            d.Run("tap BtnSelecionPoliza");
            d.Run("tap imageButton_polizaVerPlz1");
            d.Run("tap BtnPosicion");
            d.Run("tap BtnReportar");
            Assert.Contains(RecursosApp.MensajeEmergenciaRealizada, d.Run("screen"));
            // The claim is read back through the service with padded numbers: the policy seeded as
            // "1234567" and "2" is queried as "0001234567" and "0002". Reporting from the policy
            // tab opens a claim with cause ASISTENCIA VIAL.
            Assert.Equal("ASISTENCIA VIAL", (await detalle.consultaSiniestroAbierto("0001234567", "0002")).causa);

            // The detail screen is started directly with the policy in an object= argument instead
            // of being reached by navigation.
            d.Run("start EnckontrackReportarDetalle object={Numero:'0001234567',Inciso:'0002'}");
            d.Run("tap btnReportarRobo");
            Assert.Contains(RecursosApp.MensajeReporteEnviado, d.Run("screen"));
            // Reporting theft afterwards leaves the open claim for the same policy with cause
            // ROBO.
            Assert.Equal("ROBO", (await detalle.consultaSiniestroAbierto("0001234567", "0002")).causa);
        }

        [Fact]
        public async Task AlarmasDeVelocidadYSuDetalle()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.RegistrarPoliza("1234567", "2", "13579", "Auto2");

            // The policy list in "alarma" mode leads to the speed alarms of the picked policy;
            // each row shows speed and time.
            d.Run("start PolizaLista accion=alarma");
            d.Run("pick polizaListaView 0");
            Assert.Contains("AlarmasVelocidadList ListView [0 \"105 · 13/12/2026 - 22:15\"]", d.Run("screen"));
            d.Run("pick AlarmasVelocidadList 0");
            string alarma = d.Run("screen");
            Assert.Contains("tvVelocidad TextView \"105\"", alarma);
            // The detail shows the speed both as a text field and as the map marker label.
            Assert.Contains("marker \"105\" (-12.07, -77.05)", alarma);
        }

        [Fact]
        public async Task RastreoPideNipPolizaConRastreoYTelefonoConfirmado()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // With no PIN stored yet, the login attempt ends in ErrorObtenerNIP.
            Entrar(d, "");
            Assert.Contains(RecursosApp.ErrorObtenerNIP, d.Run("screen"));
            d.Run("dialog positive");
            new NIPConf(d.Ruta).agregarNIP("4321", "1", "azul");
            Entrar(d, "1234");
            // Once 4321 is stored, entering 1234 is refused as a wrong PIN.
            Assert.Contains(RecursosApp.MensajeNIPIncorrecto, d.Run("screen"));
            d.Run("dialog positive");

            Entrar(d, "4321");
            d.Run("tap img_btn_telvanexalarma_red");
            // With the PIN accepted but no policy registered, tracking stops at the policy
            // requirement dialog.
            Assert.Contains(ConfApp.VALIDACION_POLIZA, d.Run("screen"));
            d.Run("dialog positive");
            d.Run("back");
            d.RegistrarPoliza("7654321", "1", "54321", "Auto1");
            d.RegistrarPoliza("1234567", "2", "13579", "Auto2");
            // Two policies and an unconfirmed phone (false) are seeded while the tracking screen
            // is still open, so the next taps see them.
            d.RegistrarTelefono(servidor, "987222444", false);
            d.Run("tab 1");
            d.Run("tap BotonRojo");
            // The movements request from tab 1 now ends in ErrorNoTelvanex.
            Assert.Contains(RecursosApp.ErrorNoTelvanex, d.Run("screen"));
            d.Run("dialog positive");

            d.Run("tab 2");
            d.Run("tap BtnSelecionPoliza");
            // This time the second policy in the selection is picked.
            d.Run("tap imageButton_polizaVerPlz2");
            d.Run("tap BtnPosicion");
            d.Run("tap BtnReportar");
            // Reporting is refused because the phone was registered unconfirmed.
            Assert.Contains(ConfApp.VALIDACION_TEL_CONFIRMADO, d.Run("screen"));
        }

        [Fact]
        public void PaginasWebMuestranLaDireccionQueCargan()
        {
            using var d = new DispositivoNuevo();
            d.Principal();

            // The coverage screen is opened from the navigation drawer.
            d.Run("drawer nav_coberturas");
            // Each button opens a web view whose dump names the address it loaded; back returns to
            // the coverage screen so the next button can be tapped there.
            foreach (var (boton, url) in new[] {
                ("ibCondLivianos", "https://www.aseguradora.example/condicionados/vehiculos-livianos"),
                ("btnCondPesados", "https://docs.google.com/gview?embedded=true&url=https://www.aseguradora.example/documentos/CG_Vehiculos_Pesados.pdf") })
            {
                d.Run("tap " + boton);
                Assert.Contains("webDetalleWeb WebView " + url, d.Run("screen"));
                d.Run("back");
            }
            // These screens are started directly; each dump must contain the named web view with
            // its address.
            foreach (var (pantalla, vista) in new[] { ("Chat", "webviewChat WebView https://assistant.example/qbot/dormevel/"),
                ("InformacionConductaVial", "web_view WebView https://conductavial.example/"), ("Qualiguia", "webViewLogin WebView https://courses.example/qguia-android/#/") })
            {
                d.Run("start " + pantalla);
                Assert.Contains(vista, d.Run("screen"));
            }
        }

        [Fact]
        public void PushRegistraSuTokenAlArrancarYAlRenovarse()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // The app's default shared preferences, taken from the device's current context, hold
            // the push token under "pusk_token".
            var preferencias = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(d.Telefono.Current);
            // Polls until the token stored in the database equals the one in preferences, at most
            // 50 rounds of "wait 100". It returns the stored token even if they never matched, so
            // a timeout shows up as a failed equality rather than an exception.
            string Registrado()
            {
                // The ?. keeps a missing device row from throwing; a null token just never matches
                // and the loop runs on.
                for (int i = 0; i < 50 && new ConfiguracionDB(d.Ruta).obtenerDispositivo()?.Token != preferencias.GetString("pusk_token", ""); i++) d.Run("wait 100");
                return new ConfiguracionDB(d.Ruta).obtenerDispositivo()?.Token;
            }

            string primero = Registrado();
            Assert.Equal(preferencias.GetString("pusk_token", ""), primero);
            // After the token command, the stored token must again match the preference and must
            // differ from the first one.
            d.Run("token");
            Assert.Equal(preferencias.GetString("pusk_token", ""), Registrado());
            Assert.NotEqual(primero, Registrado());
        }

        [Fact]
        public void NotificacionAbreLoQueNombraAcme1()
        {
            using var d = new DispositivoNuevo();
            d.Principal();

            // In the push data acme1 names the screen to open, and acme2 and acme3 carry policy
            // number and inciso; the quotes keep "message=Consulte su póliza" in one argument
            // despite its spaces.
            d.Run("push title=Póliza \"message=Consulte su póliza\" acme1=poliza acme2=0001234567 acme3=0002");
            Assert.Contains("notification 0: \"Póliza\" \"Consulte su póliza\"", d.Run("screen"));
            d.Run("notification 0");
            string poliza = d.Run("screen");
            Assert.StartsWith("InformacionConsultaPolizaDetalles", poliza);
            Assert.Contains("InformacionConsultaTextModelo TextView \"ONIX\"", poliza);
            // The tapped notification is gone from the dump.
            Assert.DoesNotContain("notification 0", poliza);

            // A pagos push carries no policy fields and opens PagosPolizas on page 2 of 3.
            d.Run("push title=Pagos message=Recibo acme1=pagos");
            d.Run("notification 0");
            Assert.Contains("page 2 of 3 PagosPolizas", d.Run("screen"));

            // Stores in preferences that the adjuster is followed for policy 0001234567 with
            // "0001" before the adjuster push arrives; the push carries the same two values.
            new PrefManager(d.Telefono.Current).setSeguirAjustador("0001234567", "0001");
            d.Run("push title=Ajustador message=En_camino acme1=reporteAjustador acme2=0001234567 acme3=0001");
            d.Run("notification 0");
            string panel = d.Run("screen");
            Assert.Contains("EmergenciaReporteTextViewReporte TextView \"R", panel);
            Assert.Contains("marker \"Ajustador\"", panel);
            // After opening three notifications, Telefono.Activities lists a single activity.
            Assert.Single(d.Telefono.Activities);
        }
    }
}
