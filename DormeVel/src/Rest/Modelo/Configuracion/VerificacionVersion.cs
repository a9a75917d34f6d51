/*
 * Holds a version-check result: integer id and version, with actualizar and mensaje as strings.
 */
namespace DormeVel.Rest.Modelo.Configuracion
{
    public class VerificacionVersion
    {
        public int id { get; set; }

        public int version { get; set; }

        public string actualizar { get; set; }

        public string mensaje { get; set; }
    }
}
