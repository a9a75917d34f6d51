/*
 * Checks that PolizaConf.editarPoliza rewrites the alias and the holder's three names of a policy
 * that ConfiguracionDB first stored in a temporary database, leaving a single policy.
 */
using System.Linq;
using DormeVel.DB;
using DormeVel.Servicios.Configuracion;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>The job that only touches the local database: the policy edit.</summary>
    public class ConfiguracionLocalTests
    {
        [Fact]
        public void EditarPolizaCambiaAliasYTitular()
        {
            using var datos = new DatosTemporales();
            new ConfiguracionDB(datos.Ruta).agregar_poliza("0001234567", "0001", "Auto", "3VWFE21C04M000001", "Ana", "Ruiz", "Paz", 0, "");
            var polizaConf = new PolizaConf(datos.Ruta);

            // The alias holds an apostrophe, and the assertion below needs it read back unchanged.
            polizaConf.editarPoliza("0001234567", "0001", "Coche de O'Brien", "Luisa", "Soto", "Vega");

            var poliza = polizaConf.obtenerPolizas().Single();
            Assert.Equal(("Coche de O'Brien", "Luisa", "Soto", "Vega"), (poliza.Alias, poliza.Nombre, poliza.APaterno, poliza.AMaterno));
        }
    }
}
