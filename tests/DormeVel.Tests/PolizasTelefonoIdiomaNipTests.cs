/*
 * Scripts the settings screens on a simulated device and checks both the screen dump and what the
 * configuration classes read back from d.Ruta. Dialogo builds the exact dialog line the dump
 * shows, so each check pins title and message together. EnPolizas, Registra and Llena chain:
 * EnPolizas opens the policies settings screen, and Registra uses Llena to fill the add form,
 * accepts the success dialog and backs out of the phone screen that follows, ending on the policy
 * cards again. Phone confirmation codes are taken from the server fixture through UltimoCodigo, as
 * a user would read them from the SMS.
 */
using System.Linq;
using DormeVel.DB;
using DormeVel.Servicios.Configuracion;
using Xunit;
using R = DormeVel.ResX.RecursosApp;

namespace DormeVel.Tests
{
    /// <summary>
    /// The settings jobs on the device, against the insurer stand-in: policies (register, edit,
    /// delete, full list), the phone and its SMS code, the language, the local PIN, the SOS call and
    /// the emergency numbers, help and about.
    /// </summary>
    [Collection("Servidor")]
    public class PolizasTelefonoIdiomaNipTests
    {
        /// <summary>
        /// Shared collection fixture; these tests use it for the last SMS code issued for a number.
        /// </summary>
        readonly ServidorFixture servidor;

        public PolizasTelefonoIdiomaNipTests(ServidorFixture servidor) { this.servidor = servidor; }

        /// <summary>
        /// For title T and message M it yields dialog "T": "M", the form a dialog takes in the
        /// screen dump.
        /// </summary>
        static string Dialogo(string titulo, string mensaje) => "dialog \"" + titulo + "\": \"" + mensaje + "\"";

        // Fills the add-policy screen and taps Agregar.
        static void Llena(DispositivoNuevo d, string poliza, string inciso, string serie, string alias)
        {
            // Types the four given values plus a fixed name and two fixed surnames into the seven
            // fields; the maternal surname typed here is the one a later edit must leave
            // untouched.
            foreach (var (id, texto) in new[] { ("agregar_polPoliza", poliza), ("agregar_polInciso", inciso), ("agregar_polSerie", serie),
                ("agregar_polAlias", alias), ("agregar_polNombre", "Ana"), ("agregar_polApellidoP", "Ruiz"), ("agregar_polApellidoM", "Paz") })
                d.Run("type " + id + " " + texto);
            d.Run("tap agregar_agregar");
        }

        // From the policies screen: registers one and leaves the phone screen it leads to.
        static void Registra(DispositivoNuevo d, string poliza, string inciso, string serie, string alias)
        {
            // Opens the add form from the menu of the policies screen.
            d.Run("menu PolizaAgregar");
            Llena(d, poliza, inciso, serie, alias);
            // Accepts the success dialog; the app then moves to the phone screen, which back
            // leaves.
            d.Run("dialog positive");
            d.Run("back");
        }

        /// <summary>
        /// Returns an undisposed device already on the policies settings screen; the caller owns it
        /// and disposes it with using.
        /// </summary>
        static DispositivoNuevo EnPolizas()
        {
            var d = new DispositivoNuevo();
            d.Principal();
            d.Run("menu actionConfiguracion");
            d.Run("tap configBtnPop");
            return d;
        }

        [Fact]
        public void LaPolizaSeRegistraDesdeConfiguracionYLuegoSePideElTelefono()
        {
            using var d = EnPolizas();
            d.Run("menu PolizaAgregar");
            Llena(d, "0001234567", "0001", "12345", "Jetta");

            // Success is an information dialog, after which the flow goes on to the phone add
            // screen.
            Assert.Contains(Dialogo(R.Informacion, R.MensajePolizaAgregada), d.Run("screen"));
            d.Run("dialog positive");
            Assert.StartsWith("ConfiguracionTelefonoAgregar", d.Run("screen"));
            d.Run("back");
            Assert.Contains("alias_red TextView \"Jetta\"", d.Run("screen"));
            // The policy typed as "0001234567" is the one and only policy stored, under that same
            // number.
            Assert.Equal("0001234567", new PolizaConf(d.Ruta).obtenerPolizas().Single().Numero);
        }

        [Fact]
        public void SinPolizaOtraPantallaLlevaAlAltaQueRechazaDatosFaltantesOQueElServidorNoReconoce()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // With no policy, this main-screen tile leads to policy selection, which warns with
            // VALIDACION_POLIZA and then opens the add screen.
            d.Run("tap btnLayaoutGridLayout2");
            d.Run("tap BtnSeleccionPoliza");
            Assert.Contains(Dialogo(R.Aviso, ConfApp.VALIDACION_POLIZA), d.Run("screen"));
            d.Run("dialog positive");
            Assert.StartsWith("ConfiguracionPolizaAgregar", d.Run("screen"));

            // An empty form is refused first, with PolizaValPlz.
            d.Run("tap agregar_agregar");
            Assert.Contains(Dialogo(R.Aviso, R.PolizaValPlz), d.Run("screen"));
            d.Run("dialog positive");
            // A four-digit serial, 1234, is refused with MensajeSerieVehiculo while five digits go
            // through; two dialogs must be dismissed before the form can be filled again.
            Llena(d, "0001234567", "0001", "1234", "Jetta");
            Assert.Contains(Dialogo(R.Aviso, R.MensajeSerieVehiculo), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("dialog positive");
            // Five digits that do not match the policy, and then an unknown policy number, are
            // refused with the server's messages, checked as literal text.
            Llena(d, "0001234567", "0001", "99999", "Jetta");
            Assert.Contains(Dialogo(R.Aviso, "Los últimos cinco dígitos de la serie no corresponden a la póliza."), d.Run("screen"));
            d.Run("dialog positive");
            Llena(d, "0009999999", "0001", "12345", "Jetta");
            Assert.Contains(Dialogo(R.Aviso, "No existe una póliza con ese número e inciso."), d.Run("screen"));
            // None of the refused attempts stored a policy.
            Assert.Empty(new PolizaConf(d.Ruta).obtenerPolizas());
        }

        [Fact]
        public void LaListaCompletaEditaYUnaTarjetaEliminaTrasConfirmar()
        {
            using var d = EnPolizas();
            // Five policies; the last two share number 0002468013 and differ only in inciso, 0002
            // and 0003.
            Registra(d, "0001234567", "0001", "12345", "Jetta");
            Registra(d, "0007654321", "0001", "54321", "Yaris");
            Registra(d, "0007654322", "0001", "54321", "Yaris nuevo");
            Registra(d, "0002468013", "0002", "46801", "Van");
            Registra(d, "0002468013", "0003", "46802", "Van 3");

            // With five policies the cards screen shows btn_mas, which opens the full list in edit
            // mode.
            d.Run("tap btn_mas");
            Assert.StartsWith("PolizaLista \"" + R.EditarPoliza + "\"", d.Run("screen"));
            // Row 4 is the fifth policy registered, inciso 0003, as the detail check confirms.
            d.Run("pick polizaListaView 4");
            Assert.Contains("panelInciso TextView \"0003\"", d.Run("screen"));
            d.Run("type polizaEditarAlias Van tres");
            d.Run("type polizaEditarTextAPaterno Soto");
            // Saving changes alias and paternal surname; the maternal surname keeps the value
            // typed at registration.
            d.Run("tap DormeVelButton8");
            d.Run("dialog positive");
            // A list row shows alias and then number, so row 4 now reads the new alias with
            // 0002468013.
            Assert.Contains("4 \"Van tres · 0002468013", d.Run("screen"));
            // Last() is the edited policy, the fifth one stored.
            var editada = new PolizaConf(d.Ruta).obtenerPolizas().Last();
            Assert.Equal(("Van tres", "Soto", "Paz"), (editada.Alias, editada.APaterno, editada.AMaterno));

            d.Run("back");
            // Back on the cards, imgbtnRed acts on the first policy registered, as its alias in
            // the confirmation text shows.
            d.Run("tap imgbtnRed");
            d.Run("menu opcionEliminar");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeConfirmarEliminarPoliza + ": Jetta?"), d.Run("screen"));
            // A negative answer deletes nothing; all five policies remain.
            d.Run("dialog negative");
            Assert.Equal(5, new PolizaConf(d.Ruta).obtenerPolizas().Count);
            d.Run("menu opcionEliminar");
            d.Run("dialog positive");
            Assert.Contains(Dialogo(R.Informacion, R.MensajePolizaEliminada), d.Run("screen"));
            d.Run("dialog positive");
            string tarjetas = d.Run("screen");
            Assert.Contains("alias_red TextView \"Yaris\"", tarjetas);
            // With four policies left, alias_red now shows the second alias registered and btn_mas
            // is no longer in the dump.
            Assert.DoesNotContain("btn_mas", tarjetas);
        }

        [Fact]
        public void EliminarUnaPolizaQueElServidorNoTieneParaEsteTelefonoLoAvisaYLaConserva()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // uuid "otro" registers the policy under a different device id, so the server does not
            // hold it for this device.
            d.RegistrarPoliza("1234567", "1", "12345", "Jetta", uuid: "otro");
            d.Run("menu actionConfiguracion");
            d.Run("tap configBtnPop");
            d.Run("tap imgbtnRed");
            d.Run("menu opcionEliminar");
            d.Run("dialog positive");

            // Deletion is refused with the server's literal message, the local copy is kept and
            // the app does not crash.
            Assert.Contains(Dialogo(R.Aviso, "La póliza no está registrada en este dispositivo."), d.Run("screen"));
            Assert.Single(new PolizaConf(d.Ruta).obtenerPolizas());
            Assert.Empty(d.Telefono.Crashes);
        }

        [Fact]
        public void EditarPolizaPideAliasNombreYApellidos()
        {
            using var d = EnPolizas();
            Registra(d, "0001234567", "0001", "12345", "Jetta");
            d.Run("tap imgbtnRed");
            // Each round clears one field, saves and expects that field's message, then types X
            // back so the field is filled again before the next round clears another one.
            foreach (var (id, mensaje) in new[] { ("polizaEditarAlias", R.MensajeNuevoAlias), ("polizaEditarTextNombre", R.PolizaNombre), ("polizaEditarTextAMaterno", R.PolizaValApellidos) })
            {
                // A type command with only the field id enters no text, clearing the field.
                d.Run("type " + id);
                d.Run("tap DormeVelButton8");
                Assert.Contains(Dialogo(R.Aviso, mensaje), d.Run("screen"));
                d.Run("dialog positive");
                d.Run("type " + id + " X");
            }
        }

        [Fact]
        public void ElTelefonoSeRegistraSeConfirmaConElCodigoDelSmsYSeEdita()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.Run("menu actionConfiguracion");
            d.Run("tap configBtnPhone");
            // Adding the phone brings an information dialog about the SMS code, then the confirm
            // screen showing the number.
            d.Run("tap ibtn_tel_agregar");
            d.Run("type TxtDigitos 987650001");
            d.Run("tap btnAgregarTelefono");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeSMS), d.Run("screen"));
            d.Run("dialog positive");
            Assert.Contains("TxtTelefonoToken TextView \"987650001\"", d.Run("screen"));
            // UltimoCodigo returns the last code issued for this number, typed here as the user
            // would.
            d.Run("type TxtEditarToken " + servidor.UltimoCodigo("987650001"));
            d.Run("tap btnAceptarToken");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeTelefonoConfirmado), d.Run("screen"));
            d.Run("dialog positive");
            // Confirmation is now stored locally.
            Assert.True(new TelefonoConf(d.Ruta).esConfirmado());

            // Editing the number resets confirmation: the stored phone becomes 987650002,
            // unconfirmed, and that number needs its own code.
            d.Run("tap ibtn_tel_editar");
            Assert.Contains("TxtEditarNumeroTelefono EditText \"987650001\"", d.Run("screen"));
            d.Run("type TxtEditarNumeroTelefono 987650002");
            d.Run("tap btnGuardarEditarTelefono");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeTelefonoActualizado), d.Run("screen"));
            d.Run("dialog positive");
            var telefono = new TelefonoConf(d.Ruta);
            Assert.Equal(("987650002", false), (telefono.obtener_telefono().NoTelefono, telefono.esConfirmado()));
            d.Run("tap ibtn_tel_confirmar");
            d.Run("type TxtEditarToken " + servidor.UltimoCodigo("987650002"));
            d.Run("tap btnAceptarToken");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeTelefonoConfirmado), d.Run("screen"));
        }

        [Fact]
        public void ElTelefonoRechazaLongitudCodigoVacioOErroneoYAvisaSiFaltaOYaEsta()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.Run("menu actionConfiguracion");
            d.Run("tap configBtnPhone");
            // Runs a command, expects a warning dialog with the given message, dismisses it and
            // returns the dump for further checks.
            string Aviso(string comando, string mensaje)
            {
                d.Run(comando);
                string pantalla = d.Run("screen");
                Assert.Contains(Dialogo(R.Aviso, mensaje), pantalla);
                d.Run("dialog positive");
                return pantalla;
            }
            // With no phone yet, both edit and confirm warn that none exists.
            Aviso("tap ibtn_tel_editar", R.MensajeNoExisteTelefono);
            Aviso("tap ibtn_tel_confirmar", R.MensajeNoExisteTelefono);
            d.Run("tap ibtn_tel_agregar");
            // Eight digits fail the length check; the nine-digit 987650003 is accepted next.
            d.Run("type TxtDigitos 98765000");
            Aviso("tap btnAgregarTelefono", R.MensajeLongitudTelefono);
            d.Run("type TxtDigitos 987650003");
            d.Run("tap btnAgregarTelefono");
            d.Run("dialog positive");
            // Confirming with no code typed asks for one.
            Aviso("tap btnAceptarToken", R.MensajeIngresaToken);
            // The code is read before asking for a new one, so the value typed later is the
            // superseded code.
            string viejo = servidor.UltimoCodigo("987650003");
            // Asking for a new code makes the earlier one fail, with the server's literal message,
            // and leaves the phone unconfirmed.
            Aviso("tap btnAceptarTokenLimpiar", R.MensajeNuevoToken);
            d.Run("type TxtEditarToken " + viejo);
            Aviso("tap btnAceptarToken", "El código de confirmación no es válido.");
            Assert.False(new TelefonoConf(d.Ruta).esConfirmado());
            d.Run("back");
            // A second add is refused while a phone is stored, even an unconfirmed one.
            Aviso("tap ibtn_tel_agregar", R.MensajeExisteTelefono);
            d.Run("tap ibtn_tel_confirmar");
            // The latest code confirms the phone; confirming again warns that it is already
            // confirmed.
            d.Run("type TxtEditarToken " + servidor.UltimoCodigo("987650003"));
            d.Run("tap btnAceptarToken");
            d.Run("dialog positive");
            Aviso("tap ibtn_tel_confirmar", R.MensajeTelefonoYaConfirmado);
        }

        [Fact]
        public void TrasElegirIdiomaLasPantallasLoHablan()
        {
            // Picking a language changes R.Culture itself, as the English check on
            // R.GestionTelefonos shows, so it is saved here and restored in finally to keep the
            // change from reaching other tests.
            var cultura = R.Culture;
            try
            {
                using var d = new DispositivoNuevo();
                // Principal returns the first dump, which still has the default drawer labels.
                Assert.Contains("nav_numeros \"Números de emergencia\"", d.Principal());
                // Opens the language list, picks a row and saves; the checks below show rows 0, 1
                // and 2 giving Spanish, English and Japanese labels.
                void Elige(int fila)
                {
                    d.Run("menu actionConfiguracion");
                    d.Run("tap configBtnLanguage");
                    d.Run("pick listViewIdiomas " + fila);
                    d.Run("menu menu_editsalva_asignacion_guardar");
                }

                Elige(1);
                string ingles = d.Run("screen");
                Assert.StartsWith("MainActivity \"Home\"", ingles);
                Assert.Contains("actionConfiguracion \"Settings\"", ingles);
                Assert.Contains("nav_ayuda \"Help\"", ingles);
                d.Run("menu actionConfiguracion");
                d.Run("tap configBtnPhone");
                // The title is compared with the resource, and the resource itself must now read
                // in English.
                Assert.StartsWith("ConfiguracionTelefono \"" + R.GestionTelefonos + "\"", d.Run("screen"));
                Assert.Equal("Phone management", R.GestionTelefonos);
                d.Run("back");
                d.Run("back");

                Elige(2);
                string japones = d.Run("screen");
                Assert.Contains("nav_numeros \"緊急連絡先\"", japones);
                Assert.Contains("nav_ayuda \"ヘルプ\"", japones);
                // Switching language leaves a single activity rather than stacking screens.
                Assert.Single(d.Telefono.Activities);

                // Row 0 switches back, and no crash may have occurred across the three switches.
                Elige(0);
                Assert.Contains("actionConfiguracion \"Configuración\"", d.Run("screen"));
                Assert.Empty(d.Telefono.Crashes);
            }
            finally
            {
                R.Culture = cultura;
            }
        }

        [Fact]
        public void ElNipSeAgregaSeCambiaYSeRestauraConLaPreguntaSecreta()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // idIdioma is passed to the PIN screen as an int extra.
            d.Run("start ConfiguracionNip idIdioma:int=1");
            d.Run("tap ibtn_nip_agregar");
            d.Run("type NipTextNIP 1234");
            d.Run("type VerificarNipTextNIP 1234");
            // Question 2 with answer Lima is the pair the restore step must match.
            d.Run("pick PreguntaNIP 2");
            d.Run("type RespuestaSecretaNIP Lima");
            d.Run("tap AgregarNIP");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeExitoGuardarNip), d.Run("screen"));
            d.Run("dialog positive");

            d.Run("tap ibtn_nip_editar");
            d.Run("type ActualTextNIP 1234");
            d.Run("type NuevoTextNIP 4321");
            d.Run("type ConfirmarTextNIP 4321");
            d.Run("tap EditarNIP");
            Assert.Contains(Dialogo(R.Informacion, R.MensajeExitoActualizarNip), d.Run("screen"));
            d.Run("dialog positive");
            // The change is read back from the database.
            Assert.Equal("4321", new ConfiguracionDB(d.Ruta).obtener_nip().NIP);

            d.Run("tap ibtn_nip_restaurar");
            d.Run("pick SeleccionarPregNIP 2");
            // Lowercase lima is refused, so the answer must match case as well.
            d.Run("type TxtdatosPreRespNIP lima");
            d.Run("tap btnEnviarPreguntaNIP");
            Assert.Contains(Dialogo(R.Aviso, R.ErrorPreguntaRespuesta), d.Run("screen"));
            d.Run("dialog positive");
            d.Run("type TxtdatosPreRespNIP Lima");
            // The exact answer deletes the stored PIN and opens the add screen for a new one.
            d.Run("tap btnEnviarPreguntaNIP");
            Assert.StartsWith("ConfiguracionNipAgregar", d.Run("screen"));
            Assert.Null(new ConfiguracionDB(d.Ruta).obtener_nip());
        }

        [Fact]
        public void ElNipRechazaDatosErroneosYAvisaSiFaltaOYaExiste()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.Run("start ConfiguracionNip idIdioma:int=1");
            // Like the phone test's helper but with a title, since the final success is an
            // information dialog rather than a warning.
            void Aviso(string comando, string titulo, string mensaje)
            {
                d.Run(comando);
                Assert.Contains(Dialogo(titulo, mensaje), d.Run("screen"));
                d.Run("dialog positive");
            }
            Aviso("tap ibtn_nip_editar", R.Aviso, R.MensajeNoExisteNip);
            d.Run("tap ibtn_nip_agregar");
            d.Run("type NipTextNIP 1234");
            // Only the first field is filled, so verification fails with MensajeRevisarNip.
            Aviso("tap AgregarNIP", R.Aviso, R.MensajeRevisarNip);
            d.Run("type NipTextNIP 123");
            d.Run("type VerificarNipTextNIP 123");
            // Matching three-digit PINs fail the length check; four digits pass.
            Aviso("tap AgregarNIP", R.Aviso, R.MensajeLongitudNip);
            d.Run("type NipTextNIP 1234");
            d.Run("type VerificarNipTextNIP 1234");
            // A PIN without a chosen question is refused; after picking question 1 it saves with
            // no answer typed.
            Aviso("tap AgregarNIP", R.Aviso, R.MensajeSeleccionarPregunta);
            d.Run("pick PreguntaNIP 1");
            Aviso("tap AgregarNIP", R.Informacion, R.MensajeExitoGuardarNip);

            // Adding again is refused while a PIN is stored.
            Aviso("tap ibtn_nip_agregar", R.Aviso, R.MensajeExisteNip);
            d.Run("tap ibtn_nip_editar");
            d.Run("type ActualTextNIP 9999");
            // A wrong current PIN, 9999, is refused.
            Aviso("tap EditarNIP", R.Aviso, R.ErrorNIPIncorrecto);
            d.Run("back");
            d.Run("tap ibtn_nip_restaurar");
            // Restore first demands a question; question 2 is not the saved question 1, so the
            // answer check fails.
            Aviso("tap btnEnviarPreguntaNIP", R.Aviso, R.MensajeSeleccionarPregunta);
            d.Run("pick SeleccionarPregNIP 2");
            Aviso("tap btnEnviarPreguntaNIP", R.Aviso, R.ErrorPreguntaRespuesta);
            // None of the refused steps changed the stored PIN 1234.
            Assert.Equal("1234", new ConfiguracionDB(d.Ruta).obtener_nip().NIP);
        }

        [Fact]
        public void ElSosYLosNumerosDeEmergenciaAbrenElMarcadorConSuNumero()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            // The output of a tap reports the intent it sent; the SOS tile opens the dialer with
            // its number.
            Assert.Contains("sent DIAL tel:015550100", d.Run("tap btnLayaoutGridLayout1"));

            d.Run("drawer nav_numeros");
            string numeros = d.Run("screen");
            Assert.StartsWith("NumerosEmergencia", numeros);
            Assert.DoesNotContain("textValidateView", numeros);
            Assert.Contains("sent DIAL tel:012660481", d.Run("tap circulo_rojo"));
            Assert.Contains("sent DIAL tel:015550123", d.Run("tap dravivio"));
            Assert.DoesNotContain("textValidateView", d.Run("screen"));
        }

        [Fact]
        public void LaAyudaYAcercaDeSeAbrenDesdeElMenuLateral()
        {
            using var d = new DispositivoNuevo();
            d.Principal();
            d.Run("drawer nav_ayuda");
            // Help opens WelcomeActivity; skipping returns to the main screen with one activity
            // left.
            Assert.StartsWith("WelcomeActivity", d.Run("screen"));
            d.Run("tap btn_skip");
            Assert.StartsWith("MainActivity", d.Run("screen"));
            Assert.Single(d.Telefono.Activities);

            d.Run("drawer nav_acerdade");
            string acerca = d.Run("screen");
            Assert.StartsWith("MenuAcercaDe", acerca);
            // The about screen shows the version label followed by ConfApp.VER_ANDROID, separated
            // by a space.
            Assert.Contains("textView6 TextView \"" + R.Version + " " + ConfApp.VER_ANDROID + "\"", acerca);
            d.Run("back");
            Assert.StartsWith("MainActivity", d.Run("screen"));
        }
    }
}
