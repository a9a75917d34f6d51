/*
 * Calls the core service classes directly, without a device, and checks the values and exceptions
 * they return. xUnit makes a new class instance for each test, so uuid is fresh per test, and
 * services that store data get a DatosTemporales folder that using disposes at the end.
 * NuevaPoliza and Asistencia build the request objects most tests reuse. The last three tests
 * cover how server codes, empty results and failed requests turn into ServiceException,
 * ReporteAbiertoException or RestException with their messages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DormeVel.DB;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Asistencia;
using DormeVel.Rest.Modelo.Emergencia;
using DormeVel.Rest.Modelo.PagoDeducible;
using DormeVel.Rest.Modelo.PagoPoliza;
using DormeVel.ResX;
using DormeVel.Servicios;
using DormeVel.Servicios.Asistencia;
using DormeVel.Servicios.Configuracion;
using DormeVel.Servicios.Informacion;
using DormeVel.Servicios.Lugares;
using Xunit;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Tests
{
    /// <summary>
    /// One test per job of the core's services against the insurer stand-in, each on its own data
    /// folder and device id; then the error paths the services map.
    /// </summary>
    [Collection("Servidor")]
    public class ServiciosCoreTests
    {
        readonly ServidorFixture servidor;
        /// <summary>
        /// Device id as 32 hex digits without dashes; because each test has its own instance, one
        /// test's registrations stay apart from another's.
        /// </summary>
        readonly string uuid = Guid.NewGuid().ToString("N");

        public ServiciosCoreTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Builds a policy request for this test's device: Token and Uuid both carry uuid, and
        /// digitos are the serial digits the server checks against the policy.
        /// </summary>
        Poliza NuevaPoliza(string numero, string inciso, string digitos) => new Poliza
        {
            Numero = numero, Inciso = inciso, Alias = "Auto", NoSerie = digitos, Nombre = "Ana", APaterno = "Ruiz", AMaterno = "Paz",
            Token = "push-" + uuid, Uuid = uuid, TipoDispositivo = TipoDispositivoEnum.ANDROID
        };

        /// <summary>
        /// Assistance request for policy 0002468013 inciso 0002 in a city; only the benefit type
        /// varies between calls.
        /// </summary>
        static DatosAVQRestRequest Asistencia(TipoAsistencia tipo) => new DatosAVQRestRequest
        {
            poliza = "0002468013", inciso = "0002", latitud = "-12.1211", longitud = "-77.0297", telefono = "987000111",
            tipoBeneficio = tipo, tipoLugar = DormeVel.Servicios.Asistencia.TipoLugar.CIUDAD, nombreCond = "Luis", apCond = "Soto", amCond = "Vega"
        };

        [Fact]
        public async Task DispositivoSeRegistraYGuardaSuTokenNuevo()
        {
            // The temporary folder holds this test's database and is disposed when the test ends.
            using var datos = new DatosTemporales();
            var app = new AplicacionConf(datos.Ruta);

            await app.registroDispositivo(new Dispositivo { Token = "t1", Uuid = uuid, Tipo = TipoDispositivoEnum.ANDROID });
            Assert.Equal("t1", new ConfiguracionDB(datos.Ruta).obtenerDispositivo().Token);

            // A second registration with the same uuid replaces the stored token t1 with t2.
            await app.registroDispositivo(new Dispositivo { Token = "t2", Uuid = uuid, Tipo = TipoDispositivoEnum.ANDROID });
            Assert.Equal("t2", new ConfiguracionDB(datos.Ruta).obtenerDispositivo().Token);
        }

        [Fact]
        public async Task TerminosSeAceptanYVersionNuevaSeAvisa()
        {
            using var datos = new DatosTemporales();
            var app = new AplicacionConf(datos.Ruta);
            await app.registroDispositivo(new Dispositivo { Token = "t1", Uuid = uuid, Tipo = TipoDispositivoEnum.ANDROID });
            // The terms and version calls run with a device registered and a phone stored locally.
            new TelefonoConf(datos.Ruta).respladarTelefono("987000222");

            Assert.False(await app.obtenerAceptacionTerminosCondiciones());
            await app.insertarAceptacionTerminosCondiciones();
            Assert.True(await app.obtenerAceptacionTerminosCondiciones());

            // Version 111 gets back 112 with the forced-update message; 112 itself gets null,
            // meaning there is nothing newer.
            var version = await app.verificacionVersion(111, TipoDispositivoEnum.ANDROID);
            Assert.Equal((112, RecursosApp.VerificacionVersionMjeForzoso), (version.version, version.mensaje));
            Assert.Null(await app.verificacionVersion(112, TipoDispositivoEnum.ANDROID));
        }

        [Fact]
        public async Task PolizaSeRegistraConDetalleCoberturasYRecibos()
        {
            using var datos = new DatosTemporales();
            // Registration takes unpadded numbers: "1234567" and "1" are stored as "0001234567"
            // and "0001", the form every later query uses.
            await new PolizaConf(datos.Ruta).agregarPoliza(NuevaPoliza("1234567", "1", "12345"));

            var poliza = new PolizaConf(datos.Ruta).obtenerPolizas().Single();
            Assert.Equal(("0001234567", "0001", "15/06/2031"), (poliza.Numero, poliza.Inciso, poliza.FechaVencimiento));
            var detalle = new PolizaDetalle(datos.Ruta);
            // The VIN ends in 12345, the serial digits given at registration.
            Assert.Equal("3VWFE21C04M012345", (await detalle.obtenerPolizaDetalle("0001234567", "0001")).VIN);
            // Coverages and receipts are read synchronously, from what registration stored.
            Assert.Equal(3, detalle.obtenerCoberturas("0001234567", "0001").Count);
            Assert.Equal("PAGADO", detalle.obtenerRecibos("0001234567", "0001")[0].Estado);
        }

        [Fact]
        public async Task PolizaEliminadaSeQuitaDelDispositivo()
        {
            using var datos = new DatosTemporales();
            var conf = new PolizaConf(datos.Ruta);
            await conf.agregarPoliza(NuevaPoliza("2468013", "2", "46801"));

            // Deletion takes the padded numbers and the device uuid.
            await conf.eliminarPoliza("0002468013", "0002", uuid);
            Assert.Empty(conf.obtenerPolizas());
        }

        [Fact]
        public async Task PolizasPorVencerSeRenuevan()
        {
            using var datos = new DatosTemporales();
            var conf = new PolizaConf(datos.Ruta);
            await conf.agregarPoliza(NuevaPoliza("7654321", "1", "54321"));

            // The message is RenovacionPolizasMje1, then the renewed numbers, then ", " and
            // RenovacionPolizasMje2; here the one number is 0007654321.
            string mensaje = await conf.renovarPolizas(TipoDispositivoEnum.ANDROID, uuid, "push");

            Assert.Equal(RecursosApp.RenovacionPolizasMje1 + "0007654321, " + RecursosApp.RenovacionPolizasMje2, mensaje);
            var polizas = conf.obtenerPolizas();
            var anterior = polizas.Single(p => p.Numero == "0007654321");
            // The old policy stays stored, flagged isRenovada 1 and pointing to its successor
            // 0007654322, which is stored too with its own expiry.
            Assert.Equal((1, "0007654322"), (anterior.isRenovada, anterior.Renovadapor));
            Assert.Equal("20/11/2027", polizas.Single(p => p.Numero == "0007654322").FechaVencimiento);
        }

        [Fact]
        public async Task PolizaAbiertaSeRenuevaYRefresca()
        {
            using var datos = new DatosTemporales();
            var conf = new PolizaConf(datos.Ruta);
            await conf.agregarPoliza(NuevaPoliza("7654321", "1", "54321"));

            // Renewing a single policy returns the updated policy together with a detail;
            // afterwards both policies are stored.
            var resultado = await conf.renovarPoliza(conf.obtenerPolizas().Single(), TipoDispositivoEnum.ANDROID, uuid, "push");

            Assert.Equal((1, "0007654322"), (resultado.Poliza.isRenovada, resultado.Poliza.Renovadapor));
            Assert.Equal("20/11/2026", resultado.PolizaDetalle.FechaExpiracion);
            Assert.Equal(2, conf.obtenerPolizas().Count);
        }

        [Fact]
        public async Task SiniestrosSuDetalleYElAbierto()
        {
            using var datos = new DatosTemporales();
            var detalle = new PolizaDetalle(datos.Ruta);

            var siniestros = await detalle.consultaSiniestros("0001234567", "0001");
            // Each listed claim carries its report number and adjuster key; the detail adds the
            // adjuster's name and three status entries.
            Assert.Contains(siniestros, s => s.reporte == "R2026000118" && s.claveAjustador == "AJ101");
            var uno = await detalle.consultaDetalleSiniestros("0001234567", "0001", "R2026000118");
            Assert.Equal(("JORGE MEDINA", 3), (uno.ajustador, uno.estatus.Count));
            Assert.Equal("R2026000377", (await detalle.consultaSiniestroAbierto("0001234567", "0001")).reporte);
        }

        [Fact]
        public async Task ReciboPagadoQuedaComoPagado()
        {
            using var datos = new DatosTemporales();
            // A phone is stored locally before the payment calls.
            new TelefonoConf(datos.Ruta).respladarTelefono("987000333");
            await new PolizaConf(datos.Ruta).agregarPoliza(NuevaPoliza("1234567", "1", "12345"));
            var pago = new PolizaPago(datos.Ruta);

            var consulta = await pago.consultaPago("0001234567", "0001");
            // The next receipt to pay is number 2, with conMSI true.
            Assert.Equal(("2", true), (consulta.recibo.numero, consulta.conMSI));
            // Paid with tipoPago MSI and vMSI 6; the result names receipt 2 and a non-empty folio.
            var recibo = await pago.polizaPago(new PolizaPagoRestRequest
            {
                poliza = "0001234567", inciso = "0001", tipoPago = "MSI", vMSI = "6", titular = "Ana Ruiz", tipoTarjeta = "V",
                numeroTarjeta = "4111111111111111", vMes = "12", vAnio = "30", ccv = "123", mail = "ana@correo.example"
            });

            Assert.Equal("2", recibo.recibo);
            Assert.False(string.IsNullOrEmpty(recibo.folio));
            var detalle = new PolizaDetalle(datos.Ruta);
            // The stored detail is refreshed before reading receipts, so receipt 2 now reads
            // PAGADO; the next receipt to pay becomes 3.
            await detalle.refreshPolizaDetalle("0001234567", "0001");
            Assert.Equal("PAGADO", detalle.obtenerRecibos("0001234567", "0001").Single(r => r.NumeroRecibo == "2").Estado);
            Assert.Equal("3", (await pago.consultaPago("0001234567", "0001")).recibo.numero);
        }

        [Fact]
        public async Task DeduciblePagadoSaleDeLaLista()
        {
            using var datos = new DatosTemporales();
            new TelefonoConf(datos.Ruta).respladarTelefono("987000444");
            var pago = new PolizaPago(datos.Ruta);

            var siniestro = (await pago.ListaDeducible("0001234567", "0001")).Single();
            // The deductible id is "04" followed by the claim's ejercicio and numero, both as the
            // list returned them.
            string numero = "04" + siniestro.ejercicio + siniestro.numero;
            var consulta = await pago.ConsultaDeducible(numero);
            // The consult returns the amount, two valued coverages and CONTADO as the first
            // payment type.
            Assert.Equal(("3500.00", 2, "CONTADO"), (consulta.deducible.importe, consulta.valuacion.cobertura.Count, consulta.tipoPago.pago[0]));
            var recibo = await pago.DeduciblePago(new ReciboDeducibleRestRequest
            {
                poliza = "0001234567", inciso = "0001", siniestro = numero, tipoPago = "CONTADO", titular = "Ana Ruiz", tipoTarjeta = "AMEX",
                numeroTarjeta = "378282246310005", vMes = "01", vAnio = "29", ccv = "1234", mail = "ana@correo.example"
            });

            Assert.Equal(("3500.00", numero), (recibo.importe, recibo.siniestro));
            // Once paid, listing deductibles throws with the server's literal message instead of
            // returning an empty list.
            Assert.Equal("No hay deducibles pendientes de pago.", (await Assert.ThrowsAsync<ServiceException>(() => pago.ListaDeducible("0001234567", "0001"))).Message);
        }

        [Fact]
        public async Task EmergenciaAbreUnReporteConAjustador()
        {
            using var datos = new DatosTemporales();
            // Registering the emergency opens a claim for the policy, whose adjuster key starts
            // with AJ and which has a report number.
            await new Emergencias().registrarEmergenciaAsistencia(new RegistroEmergenciaRestRequest
            {
                poliza = "0002468013", inciso = "0002", tipoEmergencia = TipoEmergenciaEnum.EMERGENCIA, latitud = "-12.0970", longitud = "-77.0365",
                telefono = "987000555", uuid = uuid, tipoDispositivo = TipoDispositivoEnum.ANDROID
            });

            var abierto = await new PolizaDetalle(datos.Ruta).consultaSiniestroAbierto("0002468013", "0002");
            Assert.StartsWith("AJ", abierto.claveAjustador);
            Assert.NotNull(abierto.numReporte);
        }

        [Fact]
        public async Task AsistenciaYColisionAsignanQuienAtiende()
        {
            using var datos = new DatosTemporales();
            var emergencias = new Emergencias();

            var grua = await emergencias.asistenciaAVQ(Asistencia(TipoAsistencia.GRUA));
            // The tow gets an estimated time and a provider id starting with PV; the collision
            // gets one starting with AJ.
            Assert.Equal(("6 min", "PV"), (grua.tiempoEstimado, grua.idProv.Substring(0, 2)));
            var colision = await emergencias.colision(Asistencia(TipoAsistencia.PREGUNTAS_COLISION));
            Assert.StartsWith("AJ", colision.idProv);

            var siniestros = await new PolizaDetalle(datos.Ruta).consultaSiniestros("0002468013", "0002");
            Assert.Contains(siniestros, s => s.reporte == grua.reporte);
            // The tow's report is in the claim list, while the open claim is the collision's.
            Assert.Equal(colision.reporte, (await new PolizaDetalle(datos.Ruta).consultaSiniestroAbierto("0002468013", "0002")).reporte);
        }

        [Fact]
        public async Task AjustadorSeAcercaEnCadaConsulta()
        {
            var seguir = new SeguirAjustador();
            // Starts at int.MaxValue so any first distance below it passes; each of the four calls
            // must then report a strictly smaller distance.
            int anterior = int.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                var ubicacion = await seguir.seguirAjustador("AJ102", "-12.0970", "-77.0365");
                // distancia comes back as text and is parsed as an integer; a non-numeric value
                // throws here.
                int distancia = int.Parse(ubicacion.distancia);
                Assert.True(distancia < anterior);
                anterior = distancia;
            }
        }

        [Fact]
        public async Task AvisosYSucursalesPorEstadoYMunicipio()
        {
            var informacion = new InformacionQ();
            Assert.Equal(2, (await informacion.consultaAvisos()).Count);
            Assert.Equal("OFICINA CUAUHTÉMOC", (await informacion.consultaOficinaQ("9", "015")).Single().nombre);
            // Passing null for the municipality still returns the state's office.
            Assert.Equal("OFICINA GUADALAJARA", (await informacion.consultaOficinaQ("14", null)).Single().nombre);
            Assert.Single(await informacion.consultaCristalera("9", "015"));
            Assert.Single(await informacion.consultaTallerAgencia("19", "039"));
        }

        [Fact]
        public async Task LugaresCercanosPorTipo()
        {
            var gasolineras = await new Lugares().obtenerLugares("-12.1211,-77.0297", DormeVel.Servicios.Lugares.TipoLugar.GASOLINERAS);
            // The names are compared as a sequence, so the server's order must hold.
            Assert.Equal(new[] { "GRIFO LARCO", "GRIFO JAVIER PRADO" }, gasolineras.Select(l => l.nombre));
            Assert.Equal("BANCO DEL PARQUE", (await new Lugares().obtenerLugares("-12.1211,-77.0297", DormeVel.Servicios.Lugares.TipoLugar.BANCOS)).Single().nombre);
        }

        [Fact]
        public async Task TelvanexDaPosicionAlarmasYMovimientos()
        {
            using var datos = new DatosTemporales();
            var telvanex = new Telvanex(datos.Ruta);

            Assert.Equal("-12.1211", (await telvanex.consultaGeolocalizacion("0001234567", "0001")).latitud);
            Assert.Equal("112", (await telvanex.consultaAlarmaVelocidad("0001234567", "0001"))[0].velocidad);
            Assert.Equal(3, (await telvanex.consultaMovimientos("0001234567", "0001")).Count);
        }

        [Fact]
        public async Task CatalogosLlenanEstadosYMunicipios()
        {
            using var datos = new DatosTemporales();
            var catalogos = new Catalogos(datos.Ruta);
            // Fills the local catalog tables; the synchronous reads that follow only see what this
            // stored.
            await catalogos.llenarBaseDatos();

            // 32 states, and municipality 015 is the only one under state 9.
            Assert.Equal(32, catalogos.obtenerEstados().Count);
            Assert.Equal(("015", "Cuauhtémoc"), catalogos.obtenerMunicipios("9").Select(m => (m.IDMunicipio, m.Municipio)).Single());
        }

        [Fact]
        public async Task CodigoCeroLlevaElMensajeDelServidor()
        {
            using var datos = new DatosTemporales();
            var conf = new PolizaConf(datos.Ruta);

            // The server's own rejection text becomes the exception message.
            var error = await Assert.ThrowsAsync<ServiceException>(() => conf.agregarPoliza(NuevaPoliza("1234567", "1", "99999")));
            Assert.Equal("Los últimos cinco dígitos de la serie no corresponden a la póliza.", error.Message);
            await Assert.ThrowsAsync<ServiceException>(() => conf.agregarPoliza(NuevaPoliza("9999999", "1", "12345")));
            // Neither refused registration stored anything.
            Assert.Empty(conf.obtenerPolizas());

            // A phone is added first so the confirmation has one to check; "x" is not a valid
            // code.
            await new TelefonoConf(datos.Ruta).agregarTelefono("987222333", uuid);
            error = await Assert.ThrowsAsync<ServiceException>(() => new TelefonoConf(datos.Ruta).confirmarToken("x", uuid));
            Assert.Equal("El código de confirmación no es válido.", error.Message);
            // The payment refusal arrives as one message beginning with "Pago rechazado: ".
            error = await Assert.ThrowsAsync<ServiceException>(() => new PolizaPago(datos.Ruta).polizaPago(new PolizaPagoRestRequest
            {
                poliza = "0007654322", inciso = "0001", tipoPago = "CONTADO", titular = "Luis", numeroTarjeta = "4111111111111112", vMes = "12", vAnio = "30", ccv = "123"
            }));
            Assert.Equal("Pago rechazado: El número de tarjeta no es válido.", error.Message);
            // An unknown policy makes the open-claim query throw ReporteAbiertoException rather
            // than ServiceException.
            await Assert.ThrowsAsync<ReporteAbiertoException>(() => new PolizaDetalle(datos.Ruta).consultaSiniestroAbierto("9999999999", "0001"));
        }

        [Fact]
        public async Task CodigoDosYCasosSinDatosDanSuMensaje()
        {
            using var datos = new DatosTemporales();
            var detalle = new PolizaDetalle(datos.Ruta);

            // Missing results map to resource messages: no claims, no claim detail, no open claim.
            Assert.Equal(RecursosApp.ErrorNoSiniestros, (await Assert.ThrowsAsync<ServiceException>(() => detalle.consultaSiniestros("0007654321", "0001"))).Message);
            Assert.Equal(RecursosApp.ErrorNoDetalleSiniestro, (await Assert.ThrowsAsync<ServiceException>(() => detalle.consultaDetalleSiniestros("0001234567", "0001", "R0"))).Message);
            Assert.Equal(RecursosApp.ErrorNoSiniestroGenerado, (await Assert.ThrowsAsync<ServiceException>(() => detalle.consultaSiniestroAbierto("0007654321", "0001"))).Message);
            // The branch-office message is two resources joined by ", "; the places message that
            // follows is literal text.
            Assert.Equal(RecursosApp.MensajeSucursal1 + ", " + RecursosApp.ErrorSucursal2, (await Assert.ThrowsAsync<ServiceException>(() => new InformacionQ().consultaOficinaQ("1", null))).Message);
            Assert.Equal("No se encontraron lugares cercanos.", (await Assert.ThrowsAsync<ServiceException>(() => new Lugares().obtenerLugares("-12.1211,-77.0297", DormeVel.Servicios.Lugares.TipoLugar.CAJEROS))).Message);
            // A policy without tracking data gives ErrorNoTelvanex, and an unknown adjuster key
            // gives ErrorPosicionAjustador.
            Assert.Equal(RecursosApp.ErrorNoTelvanex, (await Assert.ThrowsAsync<ServiceException>(() => new Telvanex(datos.Ruta).consultaMovimientos("0002468013", "0002"))).Message);
            Assert.Equal(RecursosApp.ErrorPosicionAjustador, (await Assert.ThrowsAsync<ServiceException>(() => new SeguirAjustador().seguirAjustador("00000", "0", "0"))).Message);
        }

        [Fact]
        public async Task ErrorDelServidorSeVuelveExcepcion()
        {
            using var datos = new DatosTemporales();
            // The "/x" suffix makes the request fail; consultaSiniestros turns that into a
            // ServiceException with a generic retry message.
            var error = await Assert.ThrowsAsync<ServiceException>(() => new PolizaDetalle(datos.Ruta).consultaSiniestros("0001234567/x", "0001"));
            Assert.Equal("Por favor, intente de nuevo.", error.Message);
            // consultaPago lets the same kind of failure out as RestException instead.
            await Assert.ThrowsAsync<RestException>(() => new PolizaPago(datos.Ruta).consultaPago("0001234567/x", "0001"));
        }
    }
}
