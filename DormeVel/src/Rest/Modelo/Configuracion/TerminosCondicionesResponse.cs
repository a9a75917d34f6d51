/*
 * Gives two envelopes for terms and conditions. The query result carries a Boolean respuesta; the
 * insert result holds only codigo and mensaje.
 */
using System;

namespace DormeVel.Rest.Modelo.Configuracion
{
    public class TerminosCondicionesResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }

        public Boolean respuesta { get; set; }
    }

    public class InsertarTerminosCondicionesResponse
    {
        public string codigo { get; set; }

        public string mensaje { get; set; }
    }
}
