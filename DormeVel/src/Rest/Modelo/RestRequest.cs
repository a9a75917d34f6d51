/*
 * Describes one HTTP call: url, method and body text. Its credentials start from ConfApp.REST_USER
 * and REST_PASS, and callers may override them.
 */
namespace DormeVel.Rest.Modelo
{
    public class RestRequest
    {
        public string url { get; set; }

        public string metodo { get; set; }

        public string data { get; set; }

        public string autUsuario = ConfApp.REST_USER;

        public string autContrasenia = ConfApp.REST_PASS;
    }
}
