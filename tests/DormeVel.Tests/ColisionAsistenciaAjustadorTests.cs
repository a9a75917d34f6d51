/*
 * Drives collision reports, roadside assistance, tows and adjuster tracking on the phone against
 * the fixture's server, and checks the validation dialogs each screen shows before sending.
 * Preparado gives a main screen with the policy registered and the phone confirmed. Each flow then
 * taps through the screens with Run commands, and PanelConAjustador compares the main screen's
 * panel with the report the server holds open for the same policy and inciso. Esperar calls the
 * core's async services directly to set up or read server state. Each test passes its own phone
 * number, and the confirmation code is looked up by that number.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DormeVel.Droid;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.ResX;
using DormeVel.Servicios;
using DormeVel.Servicios.Asistencia;
using DormeVel.Servicios.Configuracion;
using DormeVel.Servicios.Informacion;
using Newtonsoft.Json;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>
    /// On the device: a collision report, roadside assistance, a tow, following the adjuster from the
    /// drawer and the older report screens, each to the insurer's answer on screen; then the checks
    /// those screens make before sending. The policy and phone are set up through the core's services.
    /// </summary>
    [Collection("Servidor")]
    public class ColisionAsistenciaAjustadorTests
    {
        /// <summary>
        /// The registered policy "2468013" zero-padded to ten digits gives "0002468013". The server
        /// queries use it with inciso "0002", which is the registered inciso "2" padded to four
        /// digits.
        /// </summary>
        const string Poliza = "0002468013";
        readonly ServidorFixture servidor;

        /// <summary>
        /// xUnit hands every test in the collection the same ServidorFixture, whose UltimoCodigo
        /// gives the confirmation code sent to a number.
        /// </summary>
        public ColisionAsistenciaAjustadorTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        // The main screen, with the policy registered and the phone confirmed.
        DispositivoNuevo Preparado(string telefono)
        {
            var d = new DispositivoNuevo();
            d.Principal();
            // Registers policy "2468013", inciso "2", with serial digits "46801" and alias "Van";
            // the picker later shows the alias on its button.
            d.RegistrarPoliza("2468013", "2", "46801", "Van", "Luis", "Soto", "Vega");
            // Passing true confirms the phone, which btnReportar on the collision screen requires
            // (see the VALIDACION_TEL_CONFIRMADO case).
            d.RegistrarTelefono(servidor, telefono, true);
            return d;
        }

        /// <summary>
        /// Runs the async call on the thread pool and blocks until it ends.
        /// GetAwaiter().GetResult() rethrows the call's own exception rather than an
        /// AggregateException.
        /// </summary>
        static void Esperar(Func<Task> llamada) => Task.Run(llamada).GetAwaiter().GetResult();

        static T Esperar<T>(Func<Task<T>> llamada) => Task.Run(llamada).GetAwaiter().GetResult();

        /// <summary>
        /// Gets the report number the server holds open for the policy's inciso "0002"; the panel
        /// and the wait screen must show this same number.
        /// </summary>
        static string AbiertoEnServidor(string ruta) => Esperar(() => new PolizaDetalle(ruta).consultaSiniestroAbierto(Poliza, "0002")).reporte;

        /// <summary>
        /// Takes the quoted text after an id in the screen dump, which has the form id Type "text".
        /// For example, EmergenciaReporteTextViewLlegada TextView "12 min" gives 12 min. An id that
        /// isn't on screen gives an empty string.
        /// </summary>
        static string Texto(string pantalla, string id) => Regex.Match(pantalla, id + @" \w+ ""([^""]*)""").Groups[1].Value;

        /// <summary>
        /// Builds an alert titled RecursosApp.Aviso as it appears in the dump, "title": "message",
        /// so an assert matches one dialog's exact message.
        /// </summary>
        static string Dialogo(string mensaje) => "\"" + RecursosApp.Aviso + "\": \"" + mensaje + "\"";

        static void Seleccionar(DispositivoNuevo d, string boton)
        {
            // Opens the policy picker through the given button, then picks the first listed
            // policy.
            d.Run("tap " + boton);
            d.Run("tap imageButton_polizaVerPlz1");
        }

        // The panel of the main screen shows who comes and the report the server opened.
        string PanelConAjustador(DispositivoNuevo d, string prefijo)
        {
            string panel = d.Run("screen");
            Assert.StartsWith("MainActivity", panel);
            // Callers pass "AJ" for collisions and adjuster tracking and "PV" for assistance and
            // tows.
            Assert.StartsWith(prefijo, Texto(panel, "EmergenciaReporteTextViewClave"));
            // The report number on the panel has to be the one the server reports open, which ties
            // the screen to the request it sent.
            Assert.Equal(AbiertoEnServidor(d.Ruta), Texto(panel, "EmergenciaReporteTextViewReporte"));
            Assert.EndsWith(" min", Texto(panel, "EmergenciaReporteTextViewLlegada"));
            return panel;
        }

        // Inicio → Colision with the policy → ColisionAutomatica with a third party → the report.
        static void ReportarColision(DispositivoNuevo d)
        {
            // This is the collision entry on the main screen; the policy is chosen before
            // btnReportar opens the form.
            d.Run("tap btnLayaoutGridLayout2");
            Seleccionar(d, "BtnSeleccionPoliza");
            Assert.Contains("BtnSeleccionPoliza Button \"Van\"", d.Run("screen"));
            d.Run("tap btnReportar");

            string form = d.Run("screen");
            Assert.StartsWith("ColisionAutomatica", form);
            // The form comes prefilled from the registered policy: the third-party field already
            // holds the policy holder's paternal last name.
            Assert.Contains("ColisionEditTextNombreTercero EditText \"Soto\"", form);
            // With the third party switched on, a brand is required (see ColisionValMarca in the
            // validation test), so a brand, a colour and plates are filled in.
            d.Run("check ColisionSwTercero on");
            d.Run("pick ColisionSpinnerMarca 2");
            d.Run("pick ColisionSpinnerColor 3");
            d.Run("type ColisionEditTextPlacasTercero XYZ-987");
            d.Run("pick ColisionSpinnerOcurrio 2");
            // An hour ago keeps the date and time in the past, away from the future-date check and
            // well inside the four-day limit checked below.
            DateTime antes = DateTime.Now.AddHours(-1);
            // The date and time are typed in invariant formats, yyyy-MM-dd and HH:mm, whatever the
            // machine's culture is.
            d.Run("type ColisionDatePicker " + antes.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            d.Run("type ColisionTimePicker " + antes.ToString("HH:mm", CultureInfo.InvariantCulture));
            d.Run("tap btnReportarColision");
        }

        [Fact]
        public void ColisionSeReportaConTerceroYElPanelMuestraAlAjustador()
        {
            using var d = Preparado("987700001");
            ReportarColision(d);

            // Expects two markers: the phone's position, which this test leaves at (-12.1219,
            // -77.03) because it sets no GPS, and then the adjuster's.
            Assert.Matches("marker \"" + RecursosApp.Ubicacion + "\" \\(-12.1219, -77.03\\); marker \"" + RecursosApp.Ajustador + "\"", PanelConAjustador(d, "AJ"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void ColisionSinAjustadorCercaQuedaEnLaPantallaDeEspera()
        {
            using var d = Preparado("987700011");
            // Moves the phone to a point where, per the test name, no adjuster is near. The report
            // is still opened, and its number is shown on the wait screen.
            d.Run("gps -16.409 -71.5375");
            ReportarColision(d);

            string espera = d.Run("screen");
            Assert.StartsWith("EmergenciaPantallaBloque", espera);
            Assert.Contains(AbiertoEnServidor(d.Ruta), espera);

            // Following the adjuster from the drawer for the same policy shows
            // ErrorPosicionAjustador as the map's waiting text.
            d.Run("back");
            d.Run("drawer nav_procurador");
            d.Run("tap imageButton_polizaVerPlz1");
            Assert.Equal(RecursosApp.ErrorPosicionAjustador, Texto(d.Run("screen"), "EmergenciaReporteTextMapaEsperando"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void ColisionPidePolizaTelefonoConfirmadoPeruYDatosCompletos()
        {
            // With no policy registered, the picker answers with VALIDACION_POLIZA instead of a
            // list.
            using (var sinPoliza = new DispositivoNuevo())
            {
                sinPoliza.Principal();
                sinPoliza.Run("tap btnLayaoutGridLayout2");
                sinPoliza.Run("tap BtnSeleccionPoliza");
                Assert.Contains(ConfApp.VALIDACION_POLIZA, sinPoliza.Run("screen"));
            }
            // With five policies, btnPlzMas opens more of them, and back from there must return to
            // PolizaSeleccionar without a crash.
            using (var cinco = ConsultaPagosOficinasTests.Con("1234567/1/12345", "7654321/1/54321", "7654322/1/54321", "2468013/2/46801", "2468013/3/46802"))
            {
                cinco.Run("tap btnLayaoutGridLayout2");
                cinco.Run("tap BtnSeleccionPoliza");
                cinco.Run("tap btnPlzMas");
                cinco.Run("back");
                Assert.StartsWith("PolizaSeleccionar", cinco.Run("screen"));
                Assert.Empty(cinco.Telefono.Crashes);
            }
            using (var sinConfirmar = new DispositivoNuevo())
            {
                sinConfirmar.Principal();
                sinConfirmar.RegistrarPoliza("2468013", "2", "46801", "Van", "Luis", "Soto", "Vega");
                // Passing false registers the phone without confirming it, so btnReportar answers
                // with VALIDACION_TEL_CONFIRMADO.
                sinConfirmar.RegistrarTelefono(servidor, "987700002", false);
                sinConfirmar.Run("tap btnLayaoutGridLayout2");
                Seleccionar(sinConfirmar, "BtnSeleccionPoliza");
                sinConfirmar.Run("tap btnReportar");
                Assert.Contains(ConfApp.VALIDACION_TEL_CONFIRMADO, sinConfirmar.Run("screen"));
            }

            using var d = Preparado("987700003");
            // From this position, btnReportar is refused with the AVValMexico dialog.
            d.Run("gps 19.4326 -99.1332");
            d.Run("tap btnLayaoutGridLayout2");
            Seleccionar(d, "BtnSeleccionPoliza");
            d.Run("tap btnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVValMexico), d.Run("screen"));
            d.Run("dialog positive");

            // Back at the accepted point, AsistenciaMiUbicacion takes the phone's position again
            // before the policy is chosen.
            d.Run("gps -12.1219 -77.0300");
            d.Run("tap AsistenciaMiUbicacion");
            Seleccionar(d, "BtnSeleccionPoliza");
            d.Run("tap btnReportar");
            // Typing with no text empties the field, which draws the empty last-name message.
            d.Run("type ColisionEditTextNombreTercero");
            d.Run("tap btnReportarColision");
            Assert.Contains(Dialogo(RecursosApp.ColisionValApellidoPVacio), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("type ColisionEditTextNombreTercero Soto");
            // Switching the third party on without picking a brand draws ColisionValMarca.
            d.Run("check ColisionSwTercero on");
            d.Run("tap btnReportarColision");
            Assert.Contains(Dialogo(RecursosApp.ColisionValMarca), d.Run("screen"));
            d.Run("dialog positive");
            // With the third party off, a date one day ahead is refused as being in the future.
            d.Run("check ColisionSwTercero off");
            d.Run("pick ColisionSpinnerOcurrio 3");
            d.Run("type ColisionDatePicker " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            d.Run("tap btnReportarColision");
            Assert.Contains(Dialogo(RecursosApp.ColisionValFecha), d.Run("screen"));
            d.Run("dialog positive");
            // A date four days back is too old for the form. The dialog offers ColisionLlamar,
            // whose positive button dials the number and leaves the form open.
            d.Run("type ColisionDatePicker " + DateTime.Today.AddDays(-4).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            d.Run("tap btnReportarColision");
            Assert.Contains("\"" + RecursosApp.ColisionValFechaMenor + "\" [positive \"" + RecursosApp.ColisionLlamar + "\"]", d.Run("screen"));
            Assert.Contains("sent DIAL tel:015550000", d.Run("dialog positive"));
            Assert.StartsWith("ColisionAutomatica", d.Run("screen"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void AsistenciaDeCorrienteLlantaCombustibleYCerrajeroLlegaAlPanel()
        {
            // Each row holds the spinner position, the title the form must show and the answers
            // that type requires before it can be sent.
            var tipos = new (int posicion, string titulo, string[] respuestas)[]
            {
                (2, RecursosApp.AVSeleccionarCorriente, new string[0]),
                (3, RecursosApp.AVSeleccionarLlantas, new[] { "pick SpinnerBirloSeguridad 2" }),
                (4, RecursosApp.AVSeleccionarGasolina, new[] { "check GasolinaGasolina95 on", "pick GasolinalaLitrosadicionales 1" }),
                (5, RecursosApp.AVSeleccionarCerrajero, new[] { "check CerrajeroSwitchLlavesUbicacion on" }),
            };
            foreach (var tipo in tipos)
            {
                // The phone number ends in the spinner position, "98770004" + 2 giving 987700042
                // and so on up to 987700045, so each type registers a different phone. The using
                // inside the loop disposes each device before the next one starts.
                using var d = Preparado("98770004" + tipo.posicion);
                d.Run("tap btnLayaoutGridLayout4");
                Seleccionar(d, "btnSeleccionPoliza");
                d.Run("pick asistenciasSpinner " + tipo.posicion);
                // Picking a type opens AsistenciaVialAutomatica, titled for that type.
                Assert.StartsWith("AsistenciaVialAutomatica \"" + tipo.titulo + "\"", d.Run("screen"));
                foreach (string respuesta in tipo.respuestas) d.Run(respuesta);
                d.Run("type AsistenciaEditTextReferencia Frente al parque");
                d.Run("tap BtnReportar");
                // All four types end on the main screen's panel with a clave starting "PV".
                PanelConAjustador(d, "PV");
                Assert.Empty(d.Telefono.Crashes);
            }
        }

        [Fact]
        public void AsistenciaPidePolizaPeruYLasRespuestasDeSuTipo()
        {
            using var d = Preparado("987700005");
            d.Run("tap btnLayaoutGridLayout4");
            // Picking a type before any policy is chosen draws AVValidacionPoliza.
            d.Run("pick asistenciasSpinner 2");
            Assert.Contains(Dialogo(RecursosApp.AVValidacionPoliza), d.Run("screen"));
            d.Run("dialog positive");

            Seleccionar(d, "btnSeleccionPoliza");
            // A map tap away from the accepted area draws AVValMexico on the next type pick.
            d.Run("map mapFragment 20.6597 -103.3496");
            d.Run("pick asistenciasSpinner 3");
            Assert.Contains(Dialogo(RecursosApp.AVValMexico), d.Run("screen"));
            d.Run("dialog positive");

            // AsistenciaMiPosicion goes back to the phone's position, so the type opens its form.
            d.Run("tap AsistenciaMiPosicion");
            d.Run("pick asistenciasSpinner 3");
            // Type 3 sent without its spinner choice draws AVValBirlo.
            d.Run("tap BtnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVValBirlo), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("back");
            Seleccionar(d, "btnSeleccionPoliza");
            d.Run("pick asistenciasSpinner 4");
            // An empty last name draws AVApellidoP; once it is filled, the fuel-type check
            // AVValGasolinaTipo comes next.
            d.Run("type AsistenciaEditTextApellidoP");
            d.Run("tap BtnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVApellidoP), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("type AsistenciaEditTextApellidoP Soto");
            d.Run("tap BtnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVValGasolinaTipo), d.Run("screen"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void GruaConDestinoBuscadoLlegaAlPanel()
        {
            using var d = Preparado("987700006");
            d.Run("tap btnLayaoutGridLayout4");
            Seleccionar(d, "btnSeleccionPoliza");
            // Position 1 is the tow, which first opens a map with an address search.
            d.Run("pick asistenciasSpinner 1");
            d.Run("type PADireccion Cu #");
            // This query gives no suggestion at index 1, so the pick reports that instead of
            // filling the field.
            Assert.Contains("no suggestion 1", d.Run("pick PADireccion 1"));
            d.Run("type PADireccion San Is");
            // The first suggestion fills the field and places the tow destination marker at its
            // point.
            d.Run("pick PADireccion 0");
            string mapa = d.Run("screen");
            Assert.Contains("PADireccion AutoCompleteTextView \"San Isidro, Lima, Perú\"", mapa);
            Assert.Contains("marker \"" + RecursosApp.AVDestinoGrua + "\" (-12.097, -77.0365)", mapa);

            // Continue shows a confirm dialog with the vehicle's and the tow's addresses; its
            // positive button opens AsistenciaVialAutGrua.
            d.Run("tap PAMiPosicionContinuar");
            Assert.Matches(RecursosApp.AVValMensajeVehiculo + " Miraflores, Lima, Perú\\s+" + RecursosApp.AVValMensajeGrua + " San Isidro, Lima, Perú", d.Run("screen"));
            d.Run("dialog positive");
            Assert.StartsWith("AsistenciaVialAutGrua", d.Run("screen"));
            d.Run("type AsistenciaGruaPacompania Luis Soto");
            d.Run("type AsistenciaGruaPasajeros Taller Los Andes");
            d.Run("check AsistenciaGruaNeutral on");
            d.Run("tap BtnReportar");

            PanelConAjustador(d, "PV");
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void GruaPideDosPuntosEnPeruYQuienEntrega()
        {
            using var d = Preparado("987700007");
            d.Run("tap btnLayaoutGridLayout4");
            Seleccionar(d, "btnSeleccionPoliza");
            d.Run("pick asistenciasSpinner 1");
            // Continuing before both points are set draws AVValPuntos.
            d.Run("tap PAMiPosicionContinuar");
            Assert.Contains(Dialogo(RecursosApp.AVValPuntos), d.Run("screen"));
            d.Run("dialog positive");

            // A point set away from the accepted area makes continue draw AVValMexico2.
            d.Run("map map 20.6597 -103.3496");
            d.Run("tap PADireccion");
            d.Run("tap PAMiPosicionContinuar");
            Assert.Contains(Dialogo(RecursosApp.AVValMexico2), d.Run("screen"));
            d.Run("dialog positive");

            d.Run("tap PADireccion");
            // With the second point in the accepted area, continue and its confirm dialog lead to
            // the tow form.
            d.Run("map map -12.0464 -77.0428");
            d.Run("tap PADireccion");
            d.Run("tap PAMiPosicionContinuar");
            d.Run("dialog positive");
            // The tow form first asks who hands over the vehicle (AVGruaValEntrega). With
            // AsistenciaGruaAcompania on, it also requires the accompanying person
            // (AVGruaValAcompania).
            d.Run("tap BtnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVGruaValEntrega), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("check AsistenciaGruaAcompania on");
            d.Run("tap BtnReportar");
            Assert.Contains(Dialogo(RecursosApp.AVGruaValAcompania), d.Run("screen"));
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void AjustadorSeSigueDesdeElMenuYSeAcercaHastaLlegar()
        {
            // secSeguirAjustador is static, so every MainActivity shares it. The test sets it to 4
            // and restores it in finally, so other tests keep the usual interval.
            double intervalo = MainActivity.secSeguirAjustador;
            MainActivity.secSeguirAjustador = 4;
            try
            {
                using var d = Preparado("987700008");
                // The emergency is registered through the core's service rather than the screens,
                // so the drawer flow has an open report to follow.
                Esperar(() => new Emergencias().registrarEmergenciaAsistencia(new RegistroEmergenciaRestRequest
                {
                    poliza = Poliza, inciso = "0002", tipoEmergencia = TipoEmergenciaEnum.EMERGENCIA, latitud = "-12.1219", longitud = "-77.0300",
                    telefono = "987700008", uuid = "u", tipoDispositivo = TipoDispositivoEnum.ANDROID
                }));

                d.Run("drawer nav_procurador");
                Assert.StartsWith("PolizaSeleccionar \"" + RecursosApp.SeguirAjustador + "\"", d.Run("screen"));
                d.Run("tap imageButton_polizaVerPlz1");
                PanelConAjustador(d, "AJ");

                // Starting at MaxValue lets the first reading pass the strictly-closer check.
                double anterior = double.MaxValue;
                string pantalla = d.Run("screen");
                // Polls at most eight times, stopping early once any dialog appears; if the
                // adjuster hasn't arrived by then, the arrival assert below fails.
                for (int i = 0; i < 8 && !pantalla.Contains("dialog"); i++)
                {
                    Match m = Regex.Match(pantalla, "marker \"" + RecursosApp.Ajustador + "\" \\(([-0-9.]+), ([-0-9.]+)\\)");
                    // Uses the sum of the latitude and longitude gaps to the user's point. For
                    // example, an adjuster at (-12.1300, -77.0400) gives 0.0081 + 0.0100 = 0.0181.
                    double distancia = Math.Abs(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) + 12.1219) + Math.Abs(double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) + 77.03);
                    // Each poll must find the adjuster strictly closer than the one before; the
                    // screen dump serves as the failure message.
                    Assert.True(distancia < anterior, pantalla);
                    anterior = distancia;
                    // The wait length goes with the interval of 4 set above.
                    d.Run("wait 4000");
                    pantalla = d.Run("screen");
                }
                Assert.Contains("dialog \"" + RecursosApp.Informacion + "\": \"¡El procurador ha llegado!\"", pantalla);
                d.Run("dialog positive");
                // Dismissing the arrival dialog removes the adjuster panel from the main screen.
                Assert.DoesNotContain("EmergenciaReporteTextViewClave", d.Run("screen"));
                Assert.Empty(d.Telefono.Crashes);
            }
            finally
            {
                MainActivity.secSeguirAjustador = intervalo;
            }
        }

        [Fact]
        public void SeguirAjustadorPideUbicacionYUnReporteAbierto()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.RegistrarPoliza("7654321", "1", "54321", "Van", "Luis", "Soto", "Vega");
            // With GPS off, the drawer entry asks for location, and the positive button opens the
            // location settings.
            d.Run("gps off");
            d.Run("drawer nav_procurador");
            Assert.Contains("\"" + RecursosApp.MensajeNoGPS + "\"", d.Run("screen"));
            Assert.Contains("sent android.settings.LOCATION_SOURCE_SETTINGS", d.Run("dialog positive"));

            d.Run("gps on");
            d.Run("gps -12.1219 -77.0300");
            d.Run("drawer nav_procurador");
            // This policy has no report open on the server, so choosing it stays on
            // PolizaSeleccionar with ErrorNoSiniestroGenerado.
            d.Run("tap imageButton_polizaVerPlz1");
            string pantalla = d.Run("screen");
            Assert.StartsWith("PolizaSeleccionar", pantalla);
            Assert.Contains(Dialogo(RecursosApp.ErrorNoSiniestroGenerado), pantalla);
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void EmergenciaYRespuestaDeAsistenciaSeAbrenDesdeElLanzador()
        {
            using var d = Preparado("987700009");
            // Opens the Emergencia screen directly rather than from the main screen.
            d.Run("start Emergencia");
            d.Run("tap btnReportarDesdeEmergencia");
            // Reporting before a policy is chosen draws SeleccionarPoliza.
            Assert.Contains(Dialogo(RecursosApp.SeleccionarPoliza), d.Run("screen"));
            d.Run("dialog positive");
            Seleccionar(d, "btnSeleccionPoliza");
            // The point picked on the map becomes the report's location: the server's detail for
            // the opened report has latitude -12.097.
            d.Run("map map -12.0970 -77.0365");
            d.Run("tap btnReportarDesdeEmergencia");
            Assert.StartsWith("MainActivity", d.Run("screen"));
            var abierto = Esperar(() => new PolizaDetalle(d.Ruta).consultaSiniestroAbierto(Poliza, "0002"));
            // Substring(0, 2) takes the clave's prefix, which must be "PV" here.
            Assert.Equal(("PV", "-12.097"), (abierto.claveAjustador.Substring(0, 2), Esperar(() => new PolizaDetalle(d.Ruta).consultaDetalleSiniestros(Poliza, "0002", abierto.reporte)).latitud));

            // asistenciaAVQ is called through the core to get a real answer, which is then passed
            // to the screen as the avqRespuesta extra.
            RespuestaAVQ avq = Esperar(() => new Emergencias().asistenciaAVQ(new DatosAVQRestRequest
            {
                poliza = Poliza, inciso = "0002", latitud = "-12.1219", longitud = "-77.0300", telefono = "987700009",
                tipoBeneficio = TipoAsistencia.GRUA, tipoLugar = TipoLugar.CIUDAD, nombreCond = "Luis", apCond = "Soto", amCond = "Vega"
            }));
            // Double quotes in the JSON become single quotes so the value fits inside the
            // double-quoted argument; the asserts below show that the screen still reads it.
            d.Run("start AsistenciaVialAutRespuesta \"avqRespuesta=" + JsonConvert.SerializeObject(avq).Replace('"', '\'') + "\"");
            string respuesta = d.Run("screen");
            // The dump shows the answer screen opened over MainActivity.
            Assert.StartsWith("AsistenciaVialAutRespuesta  (over MainActivity)", respuesta);
            Assert.Equal((avq.reporte, avq.idProv, avq.nombreProv, avq.tiempoEstimado),
                (Texto(respuesta, "txtExitoRepAVQ"), Texto(respuesta, "valYbtnAVQExitoIDP2"), Texto(respuesta, "valYbtnAVQExitoNombreP2"), Texto(respuesta, "valYbtnAVQExitoTiempoE2")));
            d.Run("back");
            d.Run("tap txtAvqContinuar");
            // After back and continue, MainActivity is left as the only activity.
            Assert.Equal(new[] { "MainActivity" }, d.Telefono.Activities.Select(a => a.GetType().Name));

            // A reply holding only a report number, passed with the extra ajsutador=ajustador,
            // shows no provider fields, and continue still returns to MainActivity.
            d.Run("start AsistenciaVialAutRespuesta \"avqRespuesta={'reporte':'" + avq.reporte + "'}\" ajsutador=ajustador");
            Assert.DoesNotContain("valYbtnAVQExitoIDP2", d.Run("screen"));
            d.Run("tap txtAvqContinuar");
            Assert.StartsWith("MainActivity", d.Run("screen"));
            Assert.Empty(d.Telefono.Crashes);
        }
    }
}
