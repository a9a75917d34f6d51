/*
 * Makes a new GUID-named folder under the temp path for one test and deletes it with its contents
 * on Dispose, ignoring an IOException.
 */
using System;
using System.IO;

namespace DormeVel.Tests
{
    /// <summary>A new, empty data folder for one test, removed afterwards.</summary>
    public sealed class DatosTemporales : IDisposable
    {
        public string Ruta { get; } = Path.Combine(Path.GetTempPath(), "dormevel-test-" + Guid.NewGuid().ToString("N"));

        public DatosTemporales()
        {
            Directory.CreateDirectory(Ruta);
        }

        public void Dispose()
        {
            try { Directory.Delete(Ruta, true); } catch (IOException) { }
        }
    }
}
