using System.Linq;
using DormeVel.DB;
using DormeVel.Exceptions;
using DormeVel.Servicios.Configuracion;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>The jobs that only touch the local database: the PIN and the policy edit.</summary>
    public class ConfiguracionLocalTests
    {
        [Fact]
        public void NipSeAgregaEditaYRestaura()
        {
            using var datos = new DatosTemporales();
            INIPConf nip = new NIPConf(datos.Ruta);
            Assert.True(nip.validaNIP());

            nip.agregarNIP("1234", "¿Color favorito?", "Azul");
            Assert.False(nip.validaNIP());

            nip.editarNIP("1234", "5678");
            Assert.Equal("5678", new ConfiguracionDB(datos.Ruta).obtener_nip().NIP);

            Assert.Throws<ServiceException>(() => nip.restaurarNIP("¿Color favorito?", "azul"));
            Assert.True(nip.restaurarNIP("¿Color favorito?", "Azul"));
            Assert.True(nip.validaNIP());
        }

        [Fact]
        public void NipAnteriorIncorrectoSeRechaza()
        {
            using var datos = new DatosTemporales();
            INIPConf nip = new NIPConf(datos.Ruta);
            nip.agregarNIP("1234", "¿Color favorito?", "Azul");

            var error = Assert.Throws<ServiceException>(() => nip.editarNIP("9999", "5678"));
            Assert.Equal(DormeVel.ResX.RecursosApp.ErrorNIPIncorrecto, error.Message);
            Assert.Equal("1234", new ConfiguracionDB(datos.Ruta).obtener_nip().NIP);
        }

        [Fact]
        public void EditarPolizaCambiaAliasYTitular()
        {
            using var datos = new DatosTemporales();
            new ConfiguracionDB(datos.Ruta).agregar_poliza("0001234567", "0001", "Auto", "3VWFE21C04M000001", "Ana", "Ruiz", "Paz", 0, "");
            var polizaConf = new PolizaConf(datos.Ruta);

            polizaConf.editarPoliza("0001234567", "0001", "Coche de O'Brien", "Luisa", "Soto", "Vega");

            var poliza = polizaConf.obtenerPolizas().Single();
            Assert.Equal(("Coche de O'Brien", "Luisa", "Soto", "Vega"), (poliza.Alias, poliza.Nombre, poliza.APaterno, poliza.AMaterno));
        }
    }
}
