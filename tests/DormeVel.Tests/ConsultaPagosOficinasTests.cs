/*
 * Drives a fresh emulated phone through scripted commands and checks the screen text each step
 * leaves: policy consultation, paying a receipt and a deductible, offices, and nearby places. Each
 * test builds its own device with Con, which launches the app, leaves the welcome carousel and
 * registers policies through the core's services. Tests that need a phone number register it
 * through the shared ServidorFixture, whose UltimoCodigo returns the SMS code used to confirm it.
 * Pasos runs the commands in order and returns only the final screen, and Aviso builds the exact
 * dialog line a warning prints. The assertions match fragments of that text against the data the
 * server returns.
 */
using System;
using System.Linq;
using System.Threading;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.ResX;
using DormeVel.Servicios;
using DormeVel.Servicios.Configuracion;
using Newtonsoft.Json;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>
    /// On the device, against the insurer stand-in: consulting a policy, paying a receipt and a
    /// deductible, offices and nearby places; then the checks those screens make. The policies and
    /// the confirmed phone are set up through the core's services on the device's data folder.
    /// Payments use policy 0003579135, which no other test pays.
    /// </summary>
    [Collection("Servidor")]
    public class ConsultaPagosOficinasTests
    {
        /// <summary>
        /// Collection fixture shared by every test in "Servidor". Only RegistrarTelefono and
        /// UltimoCodigo use it here.
        /// </summary>
        readonly ServidorFixture servidor;

        /// <summary>
        /// xUnit injects the single ServidorFixture instance of the collection.
        /// </summary>
        public ConsultaPagosOficinasTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>The main screen with these policies ("numero/inciso/digitos") registered.</summary>
        internal static DispositivoNuevo Con(params string[] polizas)
        {
            var d = new DispositivoNuevo();
            // Launches the app and skips the welcome carousel before any policy is written to the
            // device's data folder.
            d.Principal();
            // Each entry splits on '/' into number, inciso and digits. For example,
            // "1234567/1/12345" becomes RegistrarPoliza("1234567", "1", "12345"). An entry with
            // fewer than two slashes throws IndexOutOfRangeException. The screens show the number
            // padded to ten digits, as "0002468013" at 117.
            foreach (string[] p in polizas.Select(p => p.Split('/'))) d.RegistrarPoliza(p[0], p[1], p[2]);
            return d;
        }

        /// <summary>
        /// For example, Aviso("x") gives dialog "&lt;Aviso title&gt;": "x". This matches the line
        /// the device prints for a dialog titled with that resource.
        /// </summary>
        static string Aviso(string mensaje) => "dialog \"" + RecursosApp.Aviso + "\": \"" + mensaje + "\"";

        /// <summary>Runs the commands and returns the screen they leave.</summary>
        static string Pasos(DispositivoNuevo d, params string[] comandos)
        {
            // Each command's own output is discarded. Assertions see only the screen left after
            // the last command.
            foreach (string c in comandos) d.Run(c);
            return d.Run("screen");
        }

        /// <summary>JSON for the device's start command, whose words drop double quotes.</summary>
        static string Extra(object o) => JsonConvert.SerializeObject(o).Replace('"', '\'');

        [Fact]
        public void ConsultaLaPolizaConDetalleCoberturasRecibosYSiniestros()
        {
            using var d = Con("1234567/1/12345");

            // Opens the drawer's policy list and the detail of the first registered policy.
            string detalle = Pasos(d, "drawer nav_poliza", "pick polizaListaView 0");
            Assert.StartsWith("InformacionConsultaPolizaDetalles", detalle);
            Assert.Contains("InformacionConsultaTextVIN TextView \"3VWFE21C04M012345\"", detalle);
            // Keeps the whole update-time line for comparison after the refresh. Single throws if
            // that view is missing or appears twice.
            string fecha = detalle.Split('\n').Single(l => l.Contains("InformacionConsultaTextFechaActualizacion"));
            // Waits more than a second, so a time shown to the second cannot repeat after the
            // refresh.
            Thread.Sleep(1100);
            string refrescado = Pasos(d, "swipe detallePolizaRefresher");
            Assert.DoesNotContain(fecha, refrescado);
            Assert.Contains("InformacionConsultaTextDescripcionVehiculo TextView \"VOLKSWAGEN2020\"", refrescado);
            // Checks only the first coverage and the start of the second item.
            Assert.Contains("coberturasListView ListView [0 \"1.- DAÑOS MATERIALES · VALOR COMERCIAL · 5%\",1", Pasos(d, "tap tarjetaCoberturasBtn"));
            // "back" leaves the coverages for the detail. The first receipt in the list is then
            // opened.
            Assert.Contains("InformacionConsultaTextEstado TextView \"PAGADO\"", Pasos(d, "back", "tap tarjetaRecibosBtn", "pick infoDetalleRecibosListView 0"));
            // Two backs leave the receipt detail and the receipt list. The reports list holds
            // exactly these two claims.
            Assert.Contains("reportesListView ListView [0 \"R2026000118 · COLISIÓN\",1 \"R2026000377 · CRISTALES\"]", Pasos(d, "back", "back", "tap tarjetaReportesBtn"));
            string reporte = Pasos(d, "pick reportesListView 0");
            Assert.Contains("InformacionConsultaTextReporte TextView \"R2026000118\"", reporte);
            // The status history is several lines joined by newlines, printed by the device as
            // escaped \n.
            Assert.Contains("InformacionConsultaTextEstatus TextView \"02/09/2026 REPORTADO\\n02/09/2026 AJUSTADOR EN SITIO\\n10/09/2026 VALUADO\"", reporte);

            // Four backs return to the main screen. The trailing space separates this screen name
            // from InformacionConsultaPolizaDetalles.
            Assert.StartsWith("InformacionConsultaPoliza ", Pasos(d, "back", "back", "back", "back", "tab 1", "tap btnInformacion1"));
            // "start" opens an activity directly by name, without navigating to it.
            Assert.Contains("avisosListView ListView [0 \"01/12/2026\\nRevisión técnica", Pasos(d, "back", "start InformacionAvisos"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void PolizaRenovadaLoAvisaYSinSiniestrosLoDice()
        {
            using var d = Con("7654321/1/54321");

            // Policy 7654321 is renewed. Opening it shows a dialog that names the new number
            // 0007654322.
            Assert.Contains(Aviso(RecursosApp.RenovacionPolizaMsjPlz + " 0007654322"), Pasos(d, "drawer nav_poliza", "pick polizaListaView 0"));
            Assert.Contains(Aviso(RecursosApp.ErrorNoSiniestros), Pasos(d, "dialog positive", "tap tarjetaReportesBtn"));
            Assert.StartsWith("InformacionConsultaPolizaDetalles", d.Run("screen"));
        }

        [Fact]
        public void PagaUnReciboDesdeElDetalleDeLaPoliza()
        {
            using var d = Con("3579135/1/35791");
            // A confirmed phone is required before the payment screens open.
            d.RegistrarTelefono(servidor, "987800001", true);

            // The toolbar's payment menu lists the pending receipt with its amount. Tapping it
            // opens that receipt's payment.
            Assert.Contains("PagosTextImporte TextView \"870.00\"", Pasos(d, "drawer nav_poliza", "pick polizaListaView 0", "menu toolbarPagos", "tap ButtonReciboPagar"));
            // Spinner picks are item indexes, not values.
            string confirmacion = Pasos(d, "tap btnSiguientePagoPoliza", "pick spinnerFormaPago 1", "type edTitularTarjeta Ana Ruiz", "pick spinnerTipoTarjeta 1",
                "type edNumeroTarjeta 4111111111111111", "pick spinnerMes 12", "pick spinnerAnio 5", "type edCodigoSeguridad 123",
                "type edCorreoElectronicoPoliza ana@correo.example", "tap btnConfirmarPago");
            // The confirmation shows only the card type and the last four digits.
            Assert.Contains("txtNumeroTarjeta TextView \"Visa - 1111\"", confirmacion);
            string pago = Pasos(d, "tap btnPago");
            Assert.StartsWith("PagosPolizasDetalloPago", pago);
            Assert.Contains("PagosTextRecibo TextView \"1\"", pago);
            // Only the "F" prefix of the folio is checked.
            Assert.Contains("PagosTextFolio TextView \"F", pago);

            // The payments tab then lists the receipt as paid, so the payment is kept by the
            // server.
            Assert.Contains("infoDetalleRecibosListView ListView [0 \"1 · PAGADO\"]", Pasos(d, "tap DeduciblesButtonSiguiente", "tab 2", "tap imgViewRed"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void PestanaDePagosPideTelefonoYVerMasAbreLosRecibos()
        {
            // Without any policy, the payments tab asks for one. The using block disposes this
            // device before the next is built.
            using (var d = Con())
                Assert.Contains(Aviso(ConfApp.VALIDACION_POLIZA), Pasos(d, "tab 2", "tap imgViewRed"));

            using var c = Con("2468013/2/46801", "1234567/1/12345", "3579135/1/35791", "7654321/1/54321", "7654322/1/54321");
            // With policies but no stored phone, the tab asks for the phone instead.
            Assert.Contains(Aviso(ConfApp.VALIDACION_TELEFONO), Pasos(c, "tab 2", "tap imgViewRed"));
            c.RegistrarTelefono(servidor, "987800002", true);
            // Lists the receipts of 2468013, the first registered policy.
            Assert.Contains("infoDetalleRecibosListView ListView [0 \"1 · PAGADO\",1 \"2 · CANCELADO\"]", Pasos(c, "back", "tap imgViewRed"));
            Assert.Contains("polizaListaView ListView [0 \"Auto · 0002468013", Pasos(c, "back", "tap btnVerMas"));
            // Index 4 is 7654322, the fifth registered, whose only receipt is pending.
            Assert.Contains("infoDetalleRecibosListView ListView [0 \"1 · PENDIENTE\"]", Pasos(c, "pick polizaListaView 4"));
        }

        [Fact]
        public void PagoDeReciboPideTelefonoConfirmadoReciboPendienteYTarjetaValida()
        {
            using var d = Con("1234567/1/12345", "2468013/2/46801");
            Assert.Contains(Aviso(ConfApp.VALIDACION_TELEFONO), Pasos(d, "drawer nav_poliza", "pick polizaListaView 0", "menu toolbarPagos"));
            // Registers the number without confirming it, to reach the unconfirmed-phone warning.
            d.RegistrarTelefono(servidor, "987800003", false);
            Assert.Contains(Aviso(ConfApp.VALIDACION_TEL_CONFIRMADO), Pasos(d, "back", "menu toolbarPagos"));
            // Confirms through the core with the last code sent to that number, as
            // RegistrarTelefono does when confirmed is true.
            new TelefonoConf(d.Ruta).confirmarToken(servidor.UltimoCodigo("987800003"), d.Uuid).GetAwaiter().GetResult();

            // Index 1 is 2468013, the second policy registered here. It has no pending receipt.
            string sinPendientes = Pasos(d, "back", "back", "back", "drawer nav_poliza", "pick polizaListaView 1", "menu toolbarPagos");
            Assert.Contains("MensajeRecibos TextView \"La póliza no tiene recibos pendientes de pago.\"", sinPendientes);
            Assert.DoesNotContain("ButtonReciboPagar", sinPendientes);

            // Returns to the payment form of 1234567 with every field empty.
            Pasos(d, "back", "back", "back", "drawer nav_poliza", "pick polizaListaView 0", "menu toolbarPagos", "tap ButtonReciboPagar", "tap btnSiguientePagoPoliza");
            Assert.Contains(Aviso(RecursosApp.MensajePagoRequerido), Pasos(d, "tap btnConfirmarPago"));
            // This form of payment also needs the months spinner. Without it, the months message
            // is shown.
            Assert.Contains(Aviso(RecursosApp.MensajeSeleccioneMSI), Pasos(d, "dialog positive", "pick spinnerFormaPago 2", "type edTitularTarjeta Ana Ruiz", "tap btnConfirmarPago"));
            // An underscore in the holder's name counts as a special character.
            Assert.Contains(Aviso(RecursosApp.MensajeNoCaracteresEspeciales), Pasos(d, "dialog positive", "pick spinnerMesesIntereses 2", "type edTitularTarjeta Ana_Ruiz", "tap btnConfirmarPago"));
            Assert.Contains(Aviso(RecursosApp.MensajeNumeroTarjetaInvalido), Pasos(d, "dialog positive", "type edTitularTarjeta Ana Ruiz", "pick spinnerTipoTarjeta 1", "type edNumeroTarjeta 1234", "tap btnConfirmarPago"));
            // A month already gone this year (none is in January).
            Assert.Contains(Aviso(DateTime.Now.Month > 1 ? RecursosApp.MensajeFechaVencimientoErronea : RecursosApp.MensajeNumeroSeguridadRequerido),
                Pasos(d, "dialog positive", "type edNumeroTarjeta 4111111111111112", "pick spinnerMes 1", "pick spinnerAnio 1", "tap btnConfirmarPago"));
            // Month 12 with year index 5 passes the expiry check, but a two-digit security code is
            // too short.
            Assert.Contains(Aviso(RecursosApp.MensajeLongitudNumeroSeguridad), Pasos(d, "dialog positive", "pick spinnerMes 12", "pick spinnerAnio 5", "type edCodigoSeguridad 12", "tap btnConfirmarPago"));
            Assert.Contains(Aviso(RecursosApp.MensajeCorreoInvalido), Pasos(d, "dialog positive", "type edCodigoSeguridad 123", "type edCorreoElectronicoPoliza ana@", "tap btnConfirmarPago"));

            // Every field now passes the form's checks. The server rejects this card number, and
            // the result stays on the confirmation screen with the message.
            string rechazo = Pasos(d, "dialog positive", "type edCorreoElectronicoPoliza ana@correo.example", "tap btnConfirmarPago", "tap btnPago");
            Assert.StartsWith("PagosPolizasConfirmacionPago", rechazo);
            Assert.Contains("\"Pago rechazado: El número de tarjeta no es válido.\"", rechazo);
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void DeducibleRevisaElFormularioSePagaYMuestraSuValuacion()
        {
            using var d = Con("3579135/1/35791");
            d.RegistrarTelefono(servidor, "987800004", true);
            // Queried through the core before the payment. It is serialized at 174 to open the
            // valuation screen directly.
            var consulta = new PolizaPago(d.Ruta).ConsultaDeducible("0426000205").GetAwaiter().GetResult();

            // The accion extra makes the policy list lead to deductibles. Picking the policy lists
            // its claims.
            Assert.Contains("DeducibleSiniestroLista ListView [0", Pasos(d, "start PolizaLista accion=pagoDeducible", "pick polizaListaView 0"));
            Assert.Contains("DeduciblesTextImporte TextView \"1800.00\"", Pasos(d, "pick DeducibleSiniestroLista 0"));
            // With the form empty, the email check is reported first. Each following step fixes
            // one field to reach the next check.
            Assert.Contains(Aviso(RecursosApp.MensajeCorreoInvalido), Pasos(d, "tap DeduciblesButtonSiguiente", "tap btn_validar_pago"));
            Assert.Contains(Aviso(RecursosApp.MensajeSeleccionarFormaPago), Pasos(d, "dialog positive", "type pagosCorreoElectronico ana@correo.example", "tap btn_validar_pago"));
            Assert.Contains(Aviso(RecursosApp.MensajeSeleccionarVigencia), Pasos(d, "dialog positive", "pick pagosSpinnerFormaPago 1", "type pagosTitularTarjeta Ana Ruiz",
                "type pagosNumeroTarjeta 378282246310004", "pick pagosSpinnerTipoTarjeta 3", "tap btn_validar_pago"));
            // Month and year are now set. A two-digit code is rejected for this card type, and 165
            // accepts four digits.
            Assert.Contains(Aviso(RecursosApp.MensajeLongitudNumeroSeguridad), Pasos(d, "dialog positive", "pick pagosSpinnerMes 1", "pick pagosSpinnerAnio 4", "type pagosCodigoSeguridad 12", "tap btn_validar_pago"));
            // The form passes, but the server rejects this number at btn_confirmar.
            Assert.Contains("\"Pago rechazado: El número de tarjeta no es válido.\"", Pasos(d, "dialog positive", "type pagosCodigoSeguridad 1234", "tap btn_validar_pago", "tap btn_confirmar"));

            // Dismisses the rejection, goes back to the form, changes only the card number and
            // pays.
            string pago = Pasos(d, "dialog positive", "back", "type pagosNumeroTarjeta 378282246310005", "tap btn_validar_pago", "tap btn_confirmar");
            Assert.StartsWith("PagosDeduciblePagoRealizado", pago);
            Assert.Contains("deducibleTextSiniestro TextView \"0426000205\"", pago);
            Assert.Contains("deducibleTextMensaje TextView \"La factura se enviará a ana@correo.example.\"", pago);
            Assert.StartsWith("MainActivity", Pasos(d, "tap btn_regresar"));
            // After payment, the same policy has no deductibles left to pay.
            Assert.Contains("No hay deducibles pendientes de pago.", Pasos(d, "start PolizaLista accion=pagoDeducible", "pick polizaListaView 0"));

            Assert.Contains("listViewValuacion ListView [0 \"DM · DAÑOS MATERIALES · SI · 36000.00\"]",
                Pasos(d, "start PagosDeduciblesValuacion \"object=" + Extra(consulta) + "\""));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void OficinasDeLaPestanaYPorEstadoYMunicipioConLlamadaYRuta()
        {
            using var d = Con();

            Assert.Contains("tvNombre TextView \"Oficina Centro\"", Pasos(d, "tab 1", "tap btnInformacion3"));
            Assert.Contains("sent DIAL tel:5555550100", d.Run("tap tvTelefono"));
            // The route sends the device's position as saddr and the office as daddr.
            Assert.Contains("sent CHOOSER INTENT=(VIEW http://maps.google.com/maps?saddr=-12.1219,-77.03&daddr=19.4326,-99.1332)", d.Run("tap butLLegar"));

            // Consulting with no state chosen warns before any request is made.
            Assert.Contains(Aviso(RecursosApp.MensajeSelecionarEstado), Pasos(d, "back", "start InformacionOficinasDravivio", "tap btn_consultar_sucursales"));
            // State index 1 has no offices. The warning joins two resources with ", ".
            Assert.Contains(Aviso(RecursosApp.MensajeSucursal1 + ", " + RecursosApp.ErrorSucursal2), Pasos(d, "dialog positive", "pick InformacionSpinnerEstado 1", "tap btn_consultar_sucursales"));
            // State index 9 fills the municipality spinner, with the placeholder selected at index
            // 0.
            Assert.Contains("InformacionSpinnerCiudad Spinner [0* \"" + RecursosApp.SeleccionarMunicipio + "\",1 \"Cuauhtémoc\"]", Pasos(d, "dialog positive", "pick InformacionSpinnerEstado 9"));
            Assert.Contains("mListView ListView [0 \"OFICINA CUAUHTÉMOC · AV. INSURGENTES SUR 300, ROMA NORTE · 5550101010\"]", Pasos(d, "pick InformacionSpinnerCiudad 1", "tap btn_consultar_sucursales"));
            Assert.Contains("marker \"OFICINA CUAUHTÉMOC\" (19.418, -99.165)", Pasos(d, "pick mListView 0"));
            // With GPS off, the office screen shows the location-permission text in place of a
            // position.
            Assert.Contains("tvValidation TextView \"" + RecursosApp.ValidationLocationPermission + "\"", Pasos(d, "back", "gps off", "pick mListView 0"));
            // Without a position, the route carries only the destination as q=.
            Assert.Contains("sent CHOOSER INTENT=(VIEW http://maps.google.com/maps?q=19.418,-99.165)", d.Run("tap butLLegar"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void LugaresCercanosConSuDetalleEnElMapa()
        {
            using var d = Con();
            // Fetches gas stations near the given point through the core service. The result is
            // passed to the screen as JSON at 204.
            var gasolineras = new DormeVel.Servicios.Lugares.Lugares().obtenerLugares("-12.1211,-77.0297", DormeVel.Servicios.Lugares.TipoLugar.GASOLINERAS).GetAwaiter().GetResult();

            string lista = Pasos(d, "start LugaresCercanosLista \"object=" + Extra(gasolineras) + "\" titulo=Gasolineras posicion=-12.1211,-77.0297");
            Assert.Contains("lv_lugares ListView [0 \"GRIFO LARCO · AV. LARCO 1100, MIRAFLORES · 014441100\",1 \"GRIFO JAVIER PRADO", lista);
            // The camera centres on the chosen station at zoom 14.
            Assert.Contains("map Map camera (-12.129, -77.03) zoom 14; marker \"GRIFO LARCO\"", Pasos(d, "pick lv_lugares 0"));
            Assert.Contains("sent DIAL tel:014441100", d.Run("tap txt_telefono"));
            Assert.Contains("daddr=-12.129,-77.03", d.Run("tap button1"));

            // With GPS off and no list passed in, the screen shows the generic no-place message.
            Assert.Contains(Aviso(ConfApp.MSJ_GENERICO(RecursosApp.MensajeNoLugar)), Pasos(d, "back", "back", "gps off", "start LugaresCercanosLista titulo=Gasolineras"));
            // The detail is opened directly with the first station. After the dialog is dismissed,
            // the route has only q=, since there is no position.
            Assert.Contains("sent CHOOSER INTENT=(VIEW http://maps.google.com/maps?q=-12.129,-77.03)", Pasos(d, "dialog positive", "back",
                "start LugaresCercanosDetalle \"object=" + Extra(gasolineras[0]) + "\"", "dialog positive", "tap button1"));
            // No crash may be recorded during any of these steps.
            Assert.Empty(d.Telefono.Crashes);
        }
    }
}
