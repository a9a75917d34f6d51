/*
 * Holds collision details: an integer code for how it happened, injuries, timestamp text, whether
 * a third party was involved with that party's data, and whether a tow is needed.
 */
using System;

namespace DormeVel.Rest.Modelo.Colision
{
    public class ColisionAut
    {
        public int comoOcurrio;

        public Boolean lesionados { get; set; }

        public string fechaHora { get; set; }

        public Boolean tercero { get; set; }

        public ColisionTercero colisionTercero { get; set; }

        public Boolean grua { get; set; }

    }
}
