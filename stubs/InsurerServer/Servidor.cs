// Stand-in for the insurer's REST API (every path that the core's Rest/*REST.cs and
// PagoDeducibleREST.cs call, with their basic-auth users and the {codigo, mensaje, respuesta}
// envelope) and for the two Google Maps web calls the screens make (maps/api/geocode/json and
// maps/api/place/autocomplete/json). Its data is datos.json beside it; devices, registrations,
// phones, tokens, family phones, terms, reports and payments are kept in memory. A phone token
// goes to the console (or the writer given to Crear) as the SMS would.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace InsurerServer
{
    public static class Servidor
    {
        public static void Main(string[] args) => Crear(args).Run();

        public static WebApplication Crear(string[] args, TextWriter sms = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            var a = new Aseguradora(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json"))).AsObject(), sms ?? Console.Out);

            // Basic authentication: the payment paths take the payment user, the rest the general one.
            app.Use(async (ctx, next) =>
            {
                string ruta = ctx.Request.Path.Value ?? "";
                // Paths under /maps/ skip the basic-auth check, and neither Maps call reads an API
                // key. Google's Maps web services answer REQUEST_DENIED when no valid key is sent.
                if (!ruta.StartsWith("/maps/") && ctx.Request.Headers.Authorization.ToString() != a.Autorizacion(ruta.StartsWith("/poliza/") || ruta.StartsWith("/deducible/") ? "pagos" : "general"))
                {
                    ctx.Response.StatusCode = 401;
                    ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"aseguradora\"";
                    return;
                }
                await next();
            });

            app.MapPost("/registro/dispositivo", (JsonObject b) => a.RegistroDispositivo(b));
            app.MapPost("/actualiza/token", (JsonObject b) => a.ActualizaToken(b));
            app.MapPost("/registro/poliza", (JsonObject b) => a.RegistroPoliza(b));
            app.MapPost("/eliminar/poliza", (JsonObject b) => a.EliminarPoliza(b));
            app.MapPost("/registro/telefono", (JsonObject b) => a.RegistroTelefono(Aseguradora.S(b, "telefono"), Aseguradora.S(b, "uuid"), false));
            app.MapPut("/actualiza/telefono/telefono/{telefono}/uuid/{uuid}", (string telefono, string uuid) => a.RegistroTelefono(telefono, uuid, true));
            app.MapGet("/solicita-token/uuid/{uuid}/telefono/{telefono}", (string uuid, string telefono) => a.SolicitaToken(uuid, telefono));
            app.MapGet("/confirmar-token/token/{token}/uuid/{uuid}", (string token, string uuid) => a.ConfirmaToken(token, uuid));
            app.MapPost("/registro/telefono-familiar", (JsonObject b) => a.Familiar(Aseguradora.S(b, "uuid"), null, Aseguradora.S(b, "telefono")));
            app.MapPut("/actualiza/telefono-familiar/telActual/{actual}/telNuevo/{nuevo}/uuid/{uuid}", (string actual, string nuevo, string uuid) => a.Familiar(uuid, actual, nuevo));
            app.MapDelete("/eliminar/telefono-familiar/telefono/{telefono}/uuid/{uuid}", (string telefono, string uuid) => a.Familiar(uuid, telefono, null));
            app.MapGet("/version-info/tipo/{tipo}", (string tipo) => a.Version(tipo));
            app.MapPost("/get-terminos-condiciones", (JsonObject b) => a.Terminos(b, false));
            app.MapPost("/insert-terminos-condiciones", (JsonObject b) => a.Terminos(b, true));

            app.MapGet("/consulta-poliza/poliza/{p}/inciso/{i}", (string p, string i) => a.ConsultaPoliza(p, i));
            app.MapGet("/consulta-siniestros/poliza/{p}/inciso/{i}", (string p, string i) => a.ConsultaSiniestros(p, i));
            app.MapGet("/detalle-siniestro/poliza/{p}/inciso/{i}/reporte/{r}", (string p, string i, string r) => a.DetalleSiniestro(p, i, r));
            app.MapGet("/consulta-siniestro-abierto/poliza/{p}/inciso/{i}", (string p, string i) => a.SiniestroAbierto(p, i));
            app.MapPost("/valida/renovacion", (JsonArray b) => a.Renovacion(b));

            app.MapGet("/poliza/consulta-pago/poliza/{p}/inciso/{i}", (string p, string i) => a.ConsultaPago(p, i));
            app.MapPost("/poliza/pago", (JsonObject b) => a.PagoPoliza(b));
            app.MapGet("/siniestros/pago/poliza/{p}/inciso/{i}", (string p, string i) => a.ListaDeducibles(p, i));
            app.MapGet("/deducible/consulta-pago/siniestro/{s}", (string s) => a.ConsultaDeducible(s));
            app.MapPost("/deducible/pago", (JsonObject b) => a.PagoDeducible(b));

            app.MapPost("/emergencia-asistencia", (JsonObject b) => a.Emergencia(b));
            app.MapPost("/avq", (JsonObject b) => a.Asistencia(b, true));
            app.MapPost("/colision", (JsonObject b) => a.Asistencia(b, true));
            app.MapPost("/asistencia", (JsonObject b) => a.Asistencia(b, false));
            app.MapGet("/seguir/ajustador/tiempo/clave/{clave}/latitud/{lat}/longitud/{lon}", (string clave, string lat, string lon) => a.SeguirAjustador(clave, lat, lon));

            app.MapGet("/avisos", () => a.Lista("avisos", null));
            app.MapGet("/prestadores/convenio", () => a.Lista("prestadores", null));
            app.MapGet("/sucursal/tipo/{tipo}/estado/{estado}", (string tipo, string estado) => a.Sucursales(tipo, estado, null));
            app.MapGet("/sucursal/tipo/{tipo}/estado/{estado}/municipio/{municipio}", (string tipo, string estado, string municipio) => a.Sucursales(tipo, estado, municipio));
            app.MapGet("/lugares/posicion/{posicion}/radio/{radio}/tipos/{tipo?}", (string posicion, string radio, string tipo) => a.Lugares(posicion, radio, tipo));

            app.MapGet("/telvanex/geolocalizacion/poliza/{p}/inciso/{i}/vin/{vin}", (string p, string i, string vin) => a.Telvanex(p, i, vin, "posiciones"));
            app.MapGet("/telvanex/alarma-velocidad/poliza/{p}/inciso/{i}/vin/{vin}", (string p, string i, string vin) => a.Telvanex(p, i, vin, "alarmas"));
            app.MapGet("/telvanex/deteccion-movimiento/poliza/{p}/inciso/{i}/vin/{vin}", (string p, string i, string vin) => a.Telvanex(p, i, vin, "movimientos"));

            // Of Google's request parameters, only latlng, address and components are read, so
            // key, language and the other optional parameters have no effect. Of components, only
            // a country filter is honoured (see Busca).
            app.MapGet("/maps/api/geocode/json", (string latlng, string address, string components) => a.Geocodifica(latlng, address, components));
            app.MapGet("/maps/api/place/autocomplete/json", (string input, string components) => a.Autocompleta(input, components));
            return app;
        }
    }

    /// <summary>
    /// The insurer's side: the data file plus what the app has sent so far, under one lock.
    /// </summary>
    public class Aseguradora
    {
        readonly JsonObject datos;
        readonly TextWriter sms;
        readonly object candado = new object();
        readonly Dictionary<string, string> dispositivos = new Dictionary<string, string>();
        readonly Dictionary<string, string> registros = new Dictionary<string, string>();
        readonly Dictionary<string, (string telefono, string token, bool confirmado)> telefonos = new Dictionary<string, (string, string, bool)>();
        readonly Dictionary<string, List<string>> familiares = new Dictionary<string, List<string>>();
        readonly HashSet<string> aceptaciones = new HashSet<string>();
        readonly Dictionary<string, string> pagados = new Dictionary<string, string>();
        readonly List<JsonObject> reportes = new List<JsonObject>();
        readonly Dictionary<string, (double lat, double lon)> posicionAjustador = new Dictionary<string, (double, double)>();
        int folios, asignaciones;

        public Aseguradora(JsonObject datos, TextWriter sms)
        {
            this.datos = datos;
            this.sms = sms;
        }

        public static string S(JsonNode n, string clave) => n?[clave]?.ToString() ?? "";
        static string Hoy(string formato = "dd/MM/yyyy") => DateTime.Now.ToString(formato, CultureInfo.InvariantCulture);
        static IEnumerable<JsonObject> Arr(JsonNode n) => n == null ? Enumerable.Empty<JsonObject>() : n.AsArray().Select(x => x.AsObject());

        static IResult R(string codigo, string mensaje, JsonNode respuesta = null) =>
            Results.Text(new JsonObject { ["codigo"] = codigo, ["mensaje"] = mensaje, ["respuesta"] = respuesta }.ToJsonString(), "application/json");

        public string Autorizacion(string usuario)
        {
            var u = datos["usuarios"][usuario];
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(S(u, "usuario") + ":" + S(u, "contrasenia")));
        }

        JsonObject Poliza(string poliza, string inciso) => Arr(datos["polizas"]).FirstOrDefault(p => S(p, "poliza") == poliza && S(p, "inciso") == inciso);

        // ---- Device, policy registration, phones, terms, version ----

        public IResult RegistroDispositivo(JsonObject b)
        {
            lock (candado)
            {
                bool igual = dispositivos.TryGetValue(S(b, "uuid"), out var token) && token == S(b, "token");
                dispositivos[S(b, "uuid")] = S(b, "token");
                return igual ? R("2", "El dispositivo ya estaba registrado.", "Registrado") : R("1", "Dispositivo registrado.", "Registrado");
            }
        }

        public IResult ActualizaToken(JsonObject b)
        {
            lock (candado)
            {
                if (!dispositivos.ContainsKey(S(b, "uuid"))) return R("0", "El dispositivo no está registrado.");
                dispositivos[S(b, "uuid")] = S(b, "token");
                var suyas = registros.Keys.Where(k => k.StartsWith(S(b, "uuid") + "|")).ToList();
                foreach (var k in suyas) registros[k] = S(b, "token");
                return R("1", "Token actualizado.", suyas.Count + " pólizas actualizadas");
            }
        }

        public IResult RegistroPoliza(JsonObject b)
        {
            var p = Poliza(S(b, "poliza"), S(b, "inciso"));
            if (p == null) return R("0", "No existe una póliza con ese número e inciso.");
            if (S(b, "noSerie").Length != 5 || !S(p, "serie").EndsWith(S(b, "noSerie"), StringComparison.OrdinalIgnoreCase))
                return R("0", "Los últimos cinco dígitos de la serie no corresponden a la póliza.");
            lock (candado)
            {
                string clave = S(b, "uuid") + "|" + S(p, "poliza") + "|" + S(p, "inciso");
                registros[clave] = S(b, "token");
                return R("1", "Póliza registrada.", S(p, "poliza"));
            }
        }

        public IResult EliminarPoliza(JsonObject b)
        {
            lock (candado)
                return registros.Remove(S(b, "uuid") + "|" + S(b, "poliza") + "|" + S(b, "inciso"))
                    ? R("1", "Póliza eliminada.", S(b, "poliza")) : R("0", "La póliza no está registrada en este dispositivo.");
        }

        string EnviaToken(string uuid, string telefono, bool confirmado)
        {
            string token = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            telefonos[uuid] = (telefono, token, confirmado);
            lock (sms) sms.WriteLine("SMS a " + telefono + ": su código de confirmación es " + token);
            return token;
        }

        public IResult RegistroTelefono(string telefono, string uuid, bool actualiza)
        {
            if (!Regex.IsMatch(telefono, "^[0-9]{9}$")) return R("0", "El teléfono debe tener 9 dígitos.");
            lock (candado)
            {
                if (actualiza && !telefonos.ContainsKey(uuid)) return R("0", "No hay un teléfono registrado para este dispositivo.");
                EnviaToken(uuid, telefono, false);
                return R("1", "Se envió un código de confirmación por SMS.", telefono);
            }
        }

        public IResult SolicitaToken(string uuid, string telefono)
        {
            lock (candado)
            {
                if (!telefonos.TryGetValue(uuid, out var t) || t.telefono != telefono) return R("0", "El teléfono no está registrado para este dispositivo.");
                EnviaToken(uuid, telefono, t.confirmado);
                return R("1", "Se envió un código de confirmación por SMS.", telefono);
            }
        }

        public IResult ConfirmaToken(string token, string uuid)
        {
            lock (candado)
            {
                if (!telefonos.TryGetValue(uuid, out var t) || t.token != token) return R("0", "El código de confirmación no es válido.");
                telefonos[uuid] = (t.telefono, t.token, true);
                return R("1", "Teléfono confirmado.", t.telefono);
            }
        }

        /// <summary>Adds (actual null), changes or removes (nuevo null) one family phone of a device.</summary>
        public IResult Familiar(string uuid, string actual, string nuevo)
        {
            if (nuevo != null && !Regex.IsMatch(nuevo, "^[0-9]{9}$")) return R("0", "El teléfono debe tener 9 dígitos.");
            lock (candado)
            {
                if (!familiares.TryGetValue(uuid, out var lista)) familiares[uuid] = lista = new List<string>();
                if (actual != null && !lista.Contains(actual)) return R("0", "El teléfono familiar no está registrado.");
                if (nuevo != null && lista.Contains(nuevo)) return R("0", "El teléfono familiar ya está registrado.");
                lista.Remove(actual);
                if (nuevo != null) lista.Add(nuevo);
                return R("1", "Teléfonos familiares actualizados.", lista.Count.ToString());
            }
        }

        public IResult Version(string tipo)
        {
            var v = datos["versiones"][tipo];
            return v == null ? R("0", "Tipo de dispositivo desconocido.") : R("1", "", v.DeepClone());
        }

        public IResult Terminos(JsonObject b, bool acepta)
        {
            string clave = S(b, "token") + "|" + S(b, "telefono");
            lock (candado)
            {
                if (acepta) aceptaciones.Add(clave);
                return R("1", S(datos, "terminos"), aceptaciones.Contains(clave));
            }
        }

        // ---- Policies, claims, renewal ----

        JsonObject Recibo(JsonObject p, JsonObject r)
        {
            var c = r.DeepClone().AsObject();
            if (pagados.TryGetValue(S(p, "poliza") + "|" + S(p, "inciso") + "|" + S(r, "numero"), out var fecha))
            {
                c["estado"] = "PAGADO";
                c["fechaPago"] = fecha;
                c["fechaRealPago"] = fecha;
            }
            return c;
        }

        JsonObject Detalle(JsonObject p)
        {
            var d = new JsonObject();
            foreach (var k in new[] { "contratacion", "vencimiento", "modelo", "marca", "placas", "anio", "conTelvanex", "conTarjeta", "nombreAsegurado", "poliza", "endoso", "inciso", "descripcionAuto" })
                d[k] = S(p, k);
            d["vin"] = S(p, "serie");
            d["coberturas"] = p["coberturas"].DeepClone();
            lock (candado) d["recibos"] = new JsonArray(Arr(p["recibos"]).Select(r => (JsonNode)Recibo(p, r)).ToArray());
            return d;
        }

        public IResult ConsultaPoliza(string poliza, string inciso)
        {
            var p = Poliza(poliza, inciso);
            return p == null ? R("0", "No se encontró la póliza.") : R("1", "", Detalle(p));
        }

        /// <summary>The claims in the data file followed by those reported through the app.</summary>
        List<JsonObject> Siniestros(JsonObject p)
        {
            lock (candado)
                return Arr(p["siniestros"]).Concat(reportes.Where(r => S(r, "poliza") == S(p, "poliza") && S(r, "inciso") == S(p, "inciso"))).ToList();
        }

        JsonObject Siniestro(JsonObject p, JsonObject s)
        {
            var c = new JsonObject { ["poliza"] = S(p, "poliza"), ["inciso"] = S(p, "inciso") };
            foreach (var k in new[] { "asignado", "telefono", "claveAjustador", "tipo", "reporte", "numReporte", "causa" }) c[k] = S(s, k);
            return c;
        }

        public IResult ConsultaSiniestros(string poliza, string inciso)
        {
            var p = Poliza(poliza, inciso);
            if (p == null) return R("0", "No se encontró la póliza.");
            var lista = Siniestros(p);
            return lista.Count == 0 ? R("2", "No hay información que mostrar.") : R("1", "", new JsonArray(lista.Select(s => (JsonNode)Siniestro(p, s)).ToArray()));
        }

        public IResult DetalleSiniestro(string poliza, string inciso, string reporte)
        {
            var p = Poliza(poliza, inciso);
            if (p == null) return R("0", "No se encontró la póliza.");
            var s = Siniestros(p).FirstOrDefault(x => S(x, "reporte") == reporte);
            return s == null ? R("2", "No hay información que mostrar.") : R("1", "", s["detalle"].DeepClone());
        }

        public IResult SiniestroAbierto(string poliza, string inciso)
        {
            var p = Poliza(poliza, inciso);
            if (p == null) return R("0", "No se encontró la póliza.");
            var s = Siniestros(p).LastOrDefault(x => x["abierto"]?.GetValue<bool>() == true);
            return s == null ? R("2", "No hay un reporte abierto.") : R("1", "", Siniestro(p, s));
        }

        /// <summary>Each policy sent that the data file says was renewed comes back as its new policy,
        /// which is then registered on the same device.</summary>
        public IResult Renovacion(JsonArray polizas)
        {
            var renovadas = new JsonArray();
            foreach (var r in Arr(polizas))
            {
                var p = Poliza(S(r, "poliza"), S(r, "inciso"));
                var nueva = p == null ? null : Poliza(S(p, "renovadaPor"), S(p, "inciso"));
                if (nueva == null || !S(p, "serie").EndsWith(S(r, "noSerie"), StringComparison.OrdinalIgnoreCase)) continue;
                var d = Detalle(nueva);
                d["renuevaPor"] = S(p, "poliza");
                d["polizaValidar"] = r.DeepClone();
                renovadas.Add(d);
                lock (candado) registros[S(r, "uuid") + "|" + S(nueva, "poliza") + "|" + S(nueva, "inciso")] = S(r, "token");
            }
            return R("1", renovadas.Count + " pólizas renovadas.", renovadas.Count > 0 ? renovadas : null);
        }

        // ---- Payments ----

        static bool Luhn(string numero)
        {
            int suma = 0;
            for (int i = 0; i < numero.Length; i++)
            {
                int d = numero[numero.Length - 1 - i] - '0';
                if (i % 2 == 1) d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                suma += d;
            }
            return suma % 10 == 0;
        }

        /// <summary>Checks the card as a processor would; null when it is accepted.</summary>
        string RevisaTarjeta(JsonObject b, bool conMSI)
        {
            string numero = S(b, "numeroTarjeta");
            if (S(b, "titular").Trim().Length == 0) return "Falta el titular de la tarjeta.";
            if (!Regex.IsMatch(numero, "^[0-9]{13,19}$") || !Luhn(numero)) return "El número de tarjeta no es válido.";
            if (!int.TryParse(S(b, "vMes"), out int mes) || mes < 1 || mes > 12 || !int.TryParse(S(b, "vAnio"), out int anio)) return "La fecha de vencimiento no es válida.";
            anio += anio < 100 ? 2000 : 0;
            if (anio < DateTime.Now.Year || anio == DateTime.Now.Year && mes < DateTime.Now.Month) return "La tarjeta está vencida.";
            if (!Regex.IsMatch(S(b, "ccv"), numero.StartsWith("34") || numero.StartsWith("37") ? "^[0-9]{4}$" : "^[0-9]{3}$")) return "El código de seguridad no es válido.";
            if (S(b, "tipoPago") == "MSI" && (!conMSI || !Textos(datos["mesesSinIntereses"]).Contains(S(b, "vMSI")))) return "Los meses sin intereses elegidos no están disponibles.";
            return null;
        }

        static IEnumerable<string> Textos(JsonNode n) => n.AsArray().Select(x => x.ToString());

        JsonObject Cobro(JsonObject b, string importe)
        {
            string numero = S(b, "numeroTarjeta");
            var c = new JsonObject { ["poliza"] = S(b, "poliza"), ["inciso"] = S(b, "inciso"), ["titular"] = S(b, "titular") };
            c["folio"] = "F" + (++folios).ToString("D8");
            c["autorizacion"] = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            c["tarjeta"] = new string('*', numero.Length - 4) + numero.Substring(numero.Length - 4);
            c["fecha"] = Hoy("dd/MM/yyyy HH:mm");
            c["tipoPago"] = S(b, "tipoPago") == "MSI" ? S(b, "vMSI") + " MSI" : S(b, "tipoPago");
            c["importe"] = importe;
            c["msjFactura"] = "La factura se enviará a " + S(b, "mail") + ".";
            return c;
        }

        JsonObject Pendiente(JsonObject p)
        {
            lock (candado)
                return Arr(p["recibos"]).Select(r => Recibo(p, r)).FirstOrDefault(r => S(r, "estado") != "PAGADO" && S(r, "estado") != "CANCELADO");
        }

        JsonObject Msi(JsonObject p) => p["conMSI"]?.GetValue<bool>() == true ? new JsonObject { ["meses"] = datos["mesesSinIntereses"].DeepClone() } : null;

        /// <summary>The payment methods a policy or deductible payment offers: cash, and interest-free months when there are any.</summary>
        static JsonObject TiposDePago(JsonObject msi) => new JsonObject { ["pago"] = msi == null ? new JsonArray("CONTADO") : new JsonArray("CONTADO", "MSI") };

        public IResult ConsultaPago(string poliza, string inciso)
        {
            var p = Poliza(poliza, inciso);
            if (p == null) return R("0", "No se encontró la póliza.");
            var r = Pendiente(p);
            var msi = Msi(p);
            return R("1", "", new JsonObject
            {
                ["poliza"] = new JsonObject { ["numero"] = poliza, ["vehiculo"] = S(p, "marca") + " " + S(p, "descripcionAuto"), ["modelo"] = S(p, "anio"), ["serie"] = S(p, "serie"), ["asegurado"] = S(p, "nombreAsegurado") },
                ["recibo"] = r == null ? null : new JsonObject { ["numero"] = S(r, "numero"), ["endoso"] = S(r, "endoso"), ["fecha"] = S(r, "fechaVencimiento"), ["importe"] = S(r, "importe") },
                ["msjRecibos"] = r == null ? "La póliza no tiene recibos pendientes de pago." : null,
                ["tipoPago"] = TiposDePago(msi),
                ["conMSI"] = msi != null,
                ["msi"] = msi
            });
        }

        public IResult PagoPoliza(JsonObject b)
        {
            var p = Poliza(S(b, "poliza"), S(b, "inciso"));
            if (p == null) return R("0", "No se encontró la póliza.");
            lock (candado)
            {
                var r = Pendiente(p);
                if (r == null) return R("0", "La póliza no tiene recibos pendientes de pago.");
                string error = RevisaTarjeta(b, Msi(p) != null);
                if (error != null) return R("0", "Pago rechazado: " + error);
                var cobro = Cobro(b, S(r, "importe"));
                cobro["recibo"] = S(r, "numero");
                pagados[S(p, "poliza") + "|" + S(p, "inciso") + "|" + S(r, "numero")] = Hoy();
                return R("1", "Pago aplicado.", cobro);
            }
        }

        /// <summary>Claims with a deductible, found by the number the app builds: "04" + ejercicio + numero.</summary>
        (JsonObject poliza, JsonObject siniestro) Deducible(string siniestro) =>
            Arr(datos["polizas"]).SelectMany(p => Arr(p["siniestros"]).Where(s => s["deducible"] != null).Select(s => (p, s)))
                .FirstOrDefault(x => "04" + S(x.s["deducible"], "ejercicio") + S(x.s["deducible"], "numero") == siniestro);

        public IResult ListaDeducibles(string poliza, string inciso)
        {
            var p = Poliza(poliza, inciso);
            if (p == null) return R("0", "No se encontró la póliza.");
            var lista = new JsonArray();
            lock (candado)
                foreach (var s in Arr(p["siniestros"]).Where(s => s["deducible"] != null && !pagados.ContainsKey("04" + S(s["deducible"], "ejercicio") + S(s["deducible"], "numero"))))
                {
                    var d = new JsonObject();
                    foreach (var k in new[] { "ejercicio", "numero", "fecha", "cobertura", "moneda", "estInicial" }) d[k] = S(s["deducible"], k);
                    lista.Add(d);
                }
            return lista.Count == 0 ? R("0", "No hay deducibles pendientes de pago.") : R("1", "", lista);
        }

        public IResult ConsultaDeducible(string siniestro)
        {
            var (p, s) = Deducible(siniestro);
            if (p == null) return R("0", "No se encontró el siniestro.");
            lock (candado) if (pagados.ContainsKey(siniestro)) return R("0", "El deducible de este siniestro ya fue pagado.");
            var d = s["deducible"];
            var msi = Msi(p);
            return R("1", "", new JsonObject
            {
                ["deducible"] = new JsonObject { ["poliza"] = S(p, "poliza"), ["inciso"] = S(p, "inciso"), ["reporte"] = S(s, "reporte"), ["siniestro"] = siniestro, ["vehiculo"] = S(p, "marca") + " " + S(p, "descripcionAuto"), ["serie"] = S(p, "serie"), ["importe"] = S(d, "importe") },
                ["valuacion"] = new JsonObject { ["claveProveedor"] = S(d, "claveProveedor"), ["proveedor"] = S(d, "proveedor"), ["cobertura"] = d["coberturas"].DeepClone() },
                ["tipoPago"] = TiposDePago(msi),
                ["conMSI"] = msi != null,
                ["msi"] = msi
            });
        }

        public IResult PagoDeducible(JsonObject b)
        {
            var (p, s) = Deducible(S(b, "siniestro"));
            if (p == null || S(p, "poliza") != S(b, "poliza") || S(p, "inciso") != S(b, "inciso")) return R("0", "El siniestro no corresponde a la póliza.");
            lock (candado)
            {
                if (pagados.ContainsKey(S(b, "siniestro"))) return R("0", "El deducible de este siniestro ya fue pagado.");
                string error = RevisaTarjeta(b, Msi(p) != null);
                if (error != null) return R("0", "Pago rechazado: " + error);
                var cobro = Cobro(b, S(s["deducible"], "importe"));
                cobro["reporte"] = S(s, "reporte");
                cobro["siniestro"] = S(b, "siniestro");
                pagados[S(b, "siniestro")] = Hoy();
                return R("1", "Pago aplicado.", cobro);
            }
        }

        // ---- Reports and the adjuster ----

        static bool Coordenada(string texto, out double valor) =>
            double.TryParse((texto ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out valor);

        static double Distancia(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double g) => g * Math.PI / 180;
            double h = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        static string Minutos(double metros) => Math.Ceiling(metros / 500) + " min";

        /// <summary>Opens a report on the policy, assigns the next adjuster (or provider) of that kind whose
        /// base is within the service radius and places them 3 km from the reporter; out of every
        /// radius the report stays open with nobody assigned yet (adjuster key "00000").</summary>
        JsonObject Reporta(JsonObject b, string causa, string tipoAjustador, out string error)
        {
            error = null;
            var p = Poliza(S(b, "poliza"), S(b, "inciso"));
            if (p == null) { error = "No se encontró la póliza."; return null; }
            if (!Coordenada(S(b, "latitud"), out double lat) || !Coordenada(S(b, "longitud"), out double lon)) { error = "La ubicación no es válida."; return null; }
            lock (candado)
            {
                var candidatos = Arr(datos["ajustadores"]).Where(x => S(x, "tipo") == tipoAjustador
                    && Distancia(lat, lon, (double)x["latitud"], (double)x["longitud"]) <= (double)datos["radioServicioKm"] * 1000).ToList();
                var aj = candidatos.Count == 0 ? new JsonObject() : candidatos[asignaciones++ % candidatos.Count];
                string numero = "R" + DateTime.Now.Year + (reportes.Count + 1).ToString("D6");
                var reporte = new JsonObject
                {
                    ["poliza"] = S(p, "poliza"), ["inciso"] = S(p, "inciso"), ["abierto"] = true,
                    ["reporte"] = numero, ["numReporte"] = numero, ["tipo"] = "1", ["causa"] = causa,
                    ["asignado"] = S(aj, "nombre"), ["claveAjustador"] = candidatos.Count == 0 ? "00000" : S(aj, "clave"), ["telefono"] = S(aj, "telefono"),
                    ["detalle"] = new JsonObject
                    {
                        ["ajustador"] = S(aj, "nombre"), ["numAjustador"] = S(aj, "clave"), ["telContacto"] = S(aj, "telefono"),
                        ["conductor"] = (S(b, "nombreCond") + " " + S(b, "apCond") + " " + S(b, "amCond")).Trim(),
                        ["fechaSiniestro"] = Hoy(), ["fechaReporte"] = Hoy(), ["horaCaptura"] = Hoy("HH:mm"),
                        ["tipoSiniestro"] = causa, ["causa"] = causa, ["reporte"] = numero, ["siniestro"] = "",
                        ["latitud"] = S(b, "latitud"), ["longitud"] = S(b, "longitud"), ["ubicacion"] = S(b, "referencia"),
                        ["estatus"] = new JsonArray(new JsonObject { ["fecha"] = Hoy(), ["estatus"] = "REPORTADO" })
                    },
                    ["solicitud"] = b.DeepClone()
                };
                foreach (var anterior in reportes.Where(r => S(r, "poliza") == S(p, "poliza") && S(r, "inciso") == S(p, "inciso"))) anterior["abierto"] = false;
                reportes.Add(reporte);
                if (candidatos.Count > 0) posicionAjustador[S(aj, "clave")] = (lat + 0.019, lon + 0.019 / Math.Cos(lat * Math.PI / 180));
                return reporte;
            }
        }

        static readonly string[] Emergencias = { "EMERGENCIA", "ASISTENCIA VIAL", "GRÚA", "CERRAJERO", "ROBO" };
        static readonly string[] Beneficios = { "GRÚA", "PASO DE CORRIENTE", "CAMBIO DE LLANTA", "ENVÍO DE GASOLINA", "CERRAJERÍA", "COLISIÓN" };

        public IResult Emergencia(JsonObject b)
        {
            int tipo = int.TryParse(S(b, "tipoEmergencia"), out int t) && t >= 0 && t < Emergencias.Length ? t : 0;
            var r = Reporta(b, Emergencias[tipo], tipo == 0 || tipo == 4 ? "AJUSTADOR" : "PROVEEDOR", out string error);
            return r == null ? R("0", error) : R("1", "Reporte registrado.", S(r, "reporte"));
        }

        /// <summary>Roadside help and collisions; "avq" and "colision" wrap the answer, "asistencia" does not.</summary>
        public IResult Asistencia(JsonObject b, bool sobre)
        {
            int tipo = int.TryParse(S(b, "tipoBeneficio"), out int t) && t >= 0 && t < Beneficios.Length ? t : 0;
            var r = Reporta(b, Beneficios[tipo], tipo == 5 ? "AJUSTADOR" : "PROVEEDOR", out string error);
            if (r == null) return sobre ? R("0", error) : Results.Text(error, statusCode: 400);
            Coordenada(S(b, "latitud"), out double lat);
            Coordenada(S(b, "longitud"), out double lon);
            var respuesta = new JsonObject { ["reporte"] = S(r, "reporte"), ["idProv"] = S(r["detalle"], "numAjustador"), ["nombreProv"] = S(r, "asignado"),
                ["tiempoEstimado"] = posicionAjustador.TryGetValue(S(r, "claveAjustador"), out var pos) ? Minutos(Distancia(lat, lon, pos.lat, pos.lon)) : "" };
            return sobre ? R("1", "Asistencia registrada.", respuesta) : Results.Text(respuesta.ToJsonString(), "application/json");
        }

        /// <summary>Each call moves the adjuster at least 40% (or 400 m) of the way to the reporter.</summary>
        public IResult SeguirAjustador(string clave, string latitud, string longitud)
        {
            var aj = Arr(datos["ajustadores"]).FirstOrDefault(x => S(x, "clave") == clave);
            if (aj == null) return R("0", "No se encontró al ajustador.");
            if (!Coordenada(latitud, out double lat) || !Coordenada(longitud, out double lon)) return R("0", "La ubicación no es válida.");
            lock (candado)
            {
                if (!posicionAjustador.TryGetValue(clave, out var pos)) pos = (lat + 0.019, lon + 0.019 / Math.Cos(lat * Math.PI / 180));
                double d = Distancia(lat, lon, pos.lat, pos.lon);
                double f = d < 1 ? 1 : Math.Min(1, Math.Max(0.4, 400 / d));
                pos = (pos.lat + (lat - pos.lat) * f, pos.lon + (lon - pos.lon) * f);
                posicionAjustador[clave] = pos;
                d = Distancia(lat, lon, pos.lat, pos.lon);
                var reporte = reportes.LastOrDefault(r => S(r, "claveAjustador") == clave);
                return R("1", "", new JsonObject
                {
                    ["latitud"] = pos.lat.ToString("F6", CultureInfo.InvariantCulture), ["longitud"] = pos.lon.ToString("F6", CultureInfo.InvariantCulture),
                    ["ajustador"] = S(aj, "nombre"), ["reporte"] = S(reporte, "reporte"), ["tiempo"] = Minutos(d), ["distancia"] = Math.Round(d).ToString(CultureInfo.InvariantCulture)
                });
            }
        }

        // ---- Information, places, tracking ----

        public IResult Lista(string nombre, Func<JsonObject, bool> filtro)
        {
            var lista = Arr(datos[nombre]).Where(x => filtro == null || filtro(x)).Select(x => x.DeepClone()).ToArray();
            return lista.Length == 0 ? R("2", "No hay información que mostrar.") : R("1", "", new JsonArray(lista));
        }

        public IResult Sucursales(string tipo, string estado, string municipio)
        {
            if (!new[] { "CRISTALERA", "OFICINA", "TALLER_AGENCIA" }.Contains(tipo)) return R("0", "Tipo de sucursal desconocido.");
            return Lista("sucursales", s => S(s, "tipo") == tipo && S(s, "estado") == estado && (municipio == null || S(s, "municipio") == municipio));
        }

        /// <summary>Places of the type (any type when empty) within the radius in metres of "lat,lon".</summary>
        public IResult Lugares(string posicion, string radio, string tipo)
        {
            var partes = posicion.Split(',', ';');
            if (partes.Length != 2 || !Coordenada(partes[0], out double lat) || !Coordenada(partes[1], out double lon) || !Coordenada(radio, out double metros))
                return R("0", "La posición no es válida.");
            var lista = Arr(datos["lugares"])
                .Where(l => string.IsNullOrEmpty(tipo) || S(l, "tipo") == tipo)
                .Select(l => (l, d: Coordenada(S(l, "latitud"), out double la) && Coordenada(S(l, "longitud"), out double lo) ? Distancia(lat, lon, la, lo) : double.MaxValue))
                .Where(x => x.d <= metros).OrderBy(x => x.d).Select(x => x.l.DeepClone()).ToArray();
            return lista.Length == 0 ? R("2", "No se encontraron lugares cercanos.") : R("1", "", new JsonArray(lista));
        }

        /// <summary>The latest position, the speed alarms or the movements of a tracked vehicle.</summary>
        public IResult Telvanex(string poliza, string inciso, string vin, string que)
        {
            var p = Poliza(poliza, inciso);
            if (p == null || !S(p, "serie").Equals(vin, StringComparison.OrdinalIgnoreCase)) return R("0", "El vehículo no corresponde a la póliza.");
            var lista = Arr(p["telvanex"]?[que]).ToList();
            if (S(p, "conTelvanex") != "SI" || lista.Count == 0) return R("2", "No hay información de rastreo para este vehículo.");
            return R("1", "", que == "posiciones" ? lista.Last().DeepClone() : new JsonArray(lista.Select(x => x.DeepClone()).ToArray()));
        }

        // ---- Maps: geocoding and place autocomplete from the gazetteer ----

        static string Normaliza(string texto) =>
            new string((texto ?? "").Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();

        static string Direccion(JsonObject g) => S(g, "nombre") + ", " + S(g, "region") + ", " + S(g, "pais");

        /// <summary>Gazetteer places in the country asked for ("country:XX") whose address has every word
        /// typed as the start of one of its words.</summary>
        IEnumerable<JsonObject> Busca(string texto, string componentes)
        {
            // Only the "country:XX" filter is taken from components. Google also filters on other
            // components, such as postal_code and locality, which are ignored here.
            string pais = Regex.Match(componentes ?? "", "country:([A-Za-z]{2})").Groups[1].Value.ToUpperInvariant();
            var palabras = Regex.Split(Normaliza(texto), "[^a-z0-9]+").Where(x => x.Length > 0).ToList();
            // Results come only from the gazetteer in datos.json and are always localities. An
            // input containing a street or number finds a place only if every typed word also
            // starts a word of "name, region, country", compared without accents or case.
            return Arr(datos["nomenclator"]).Where(g => (pais == "" || S(g, "codigoPais") == pais) && palabras.Count > 0 &&
                palabras.All(w => Regex.Split(Normaliza(Direccion(g)), "[^a-z0-9]+").Any(x => x.StartsWith(w))));
        }

        static JsonObject Componente(string largo, string corto, params string[] tipos) =>
            new JsonObject { ["long_name"] = largo, ["short_name"] = corto, ["types"] = new JsonArray(tipos.Select(t => (JsonNode)t).ToArray()) };

        static JsonObject Punto(double lat, double lng) => new JsonObject { ["lat"] = lat, ["lng"] = lng };

        JsonObject Resultado(JsonObject g)
        {
            double lat = g["latitud"].GetValue<double>(), lng = g["longitud"].GetValue<double>();
            return new JsonObject
            {
                ["address_components"] = new JsonArray(Componente(S(g, "nombre"), S(g, "nombre"), "locality", "political"),
                    Componente(S(g, "region"), S(g, "region"), "administrative_area_level_1", "political"),
                    Componente(S(g, "pais"), S(g, "codigoPais"), "country", "political")),
                ["formatted_address"] = Direccion(g),
                ["geometry"] = new JsonObject
                {
                    ["location"] = Punto(lat, lng), ["location_type"] = "APPROXIMATE",
                    ["viewport"] = new JsonObject { ["northeast"] = Punto(lat + 0.05, lng + 0.05), ["southwest"] = Punto(lat - 0.05, lng - 0.05) }
                },
                ["place_id"] = "dv-" + Normaliza(S(g, "nombre")).Replace(' ', '-'),
                ["types"] = new JsonArray("locality", "political")
            };
        }

        public IResult Geocodifica(string latlng, string address, string components)
        {
            var lugares = new List<JsonObject>();
            var partes = (latlng ?? "").Split(',');
            // Reverse geocoding returns only the single nearest gazetteer place, however far away
            // it is. Google returns a list of results for the point, from the most specific
            // address up to the country.
            if (latlng != null && partes.Length == 2 && Coordenada(partes[0], out double lat) && Coordenada(partes[1], out double lon))
                lugares.AddRange(Arr(datos["nomenclator"]).OrderBy(g => Distancia(lat, lon, g["latitud"].GetValue<double>(), g["longitud"].GetValue<double>())).Take(1));
            else if (latlng == null && address != null)
                lugares.AddRange(Busca(address, components));
            else
                return Results.Json(new { results = new object[0], status = "INVALID_REQUEST" });
            return Results.Text(new JsonObject
            {
                ["results"] = new JsonArray(lugares.Select(g => (JsonNode)Resultado(g)).ToArray()),
                ["status"] = lugares.Count == 0 ? "ZERO_RESULTS" : "OK"
            }.ToJsonString(), "application/json");
        }

        public IResult Autocompleta(string input, string components)
        {
            var predicciones = new JsonArray();
            // Only the first typed word is reported in matched_substrings. Its offset is where it
            // first occurs in the normalised description, and -1 (not found) becomes 0. Google
            // lists each matched part of the input.
            string primera = Regex.Split(Normaliza(input), "[^a-z0-9]+").FirstOrDefault(x => x.Length > 0) ?? "";
            // Every gazetteer place that matches becomes a prediction, with no cap on the count.
            // Google's Place Autocomplete returns at most five predictions.
            foreach (var g in Busca(input, components))
            {
                string descripcion = Direccion(g);
                int inicio = Normaliza(descripcion).IndexOf(primera, StringComparison.Ordinal);
                var terminos = new JsonArray();
                int desde = 0;
                // Terms are the pieces of "name, region, country" split on ", ", with offsets
                // counted in the original description. For example, "Puebla, Puebla, México" gives
                // offsets 0, 8 and 16.
                foreach (var parte in descripcion.Split(", "))
                {
                    terminos.Add(new JsonObject { ["offset"] = desde, ["value"] = parte });
                    desde += parte.Length + 2;
                }
                var r = Resultado(g);
                predicciones.Add(new JsonObject
                {
                    ["description"] = descripcion, ["id"] = S(r, "place_id"), ["place_id"] = S(r, "place_id"), ["reference"] = S(r, "place_id"),
                    ["matched_substrings"] = new JsonArray(new JsonObject { ["offset"] = Math.Max(0, inicio), ["length"] = primera.Length }),
                    ["terms"] = terminos, ["types"] = new JsonArray("locality", "political", "geocode")
                });
            }
            return Results.Text(new JsonObject { ["predictions"] = predicciones, ["status"] = predicciones.Count == 0 ? "ZERO_RESULTS" : "OK" }.ToJsonString(), "application/json");
        }
    }
}
