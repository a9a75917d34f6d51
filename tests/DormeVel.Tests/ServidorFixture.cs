using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace DormeVel.Tests
{
    /// <summary>
    /// Starts the insurer stand-in in this process on a free loopback port, points the core at it
    /// through DORMEVEL_REST_URL (and the maps calls through DORMEVEL_MAPS_URL) and keeps the SMS
    /// it sends.
    /// </summary>
    public sealed class ServidorFixture : IDisposable
    {
        readonly StringWriter sms = new StringWriter();
        readonly WebApplication servidor;

        public ServidorFixture()
        {
            servidor = InsurerServer.Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" }, sms);
            servidor.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("DORMEVEL_REST_URL", servidor.Urls.First() + "/");
            Environment.SetEnvironmentVariable("DORMEVEL_MAPS_URL", servidor.Urls.First());
        }

        /// <summary>The code in the last SMS sent to this phone.</summary>
        public string UltimoCodigo(string telefono)
        {
            lock (sms) return Regex.Matches(sms.ToString(), "SMS a " + telefono + ": .* ([0-9]{6})").Last().Groups[1].Value;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DORMEVEL_REST_URL", null);
            Environment.SetEnvironmentVariable("DORMEVEL_MAPS_URL", null);
            servidor.StopAsync().GetAwaiter().GetResult();
        }
    }

    /// <summary>The tests that talk to the server share it and run one at a time.</summary>
    [CollectionDefinition("Servidor")]
    public class ServidorColeccion : ICollectionFixture<ServidorFixture>
    {
    }
}
