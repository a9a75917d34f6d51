/*
 * Holds key-assistance flags: keys locked inside the vehicle, and keys stolen.
 */
using System;

namespace DormeVel.Rest.Modelo.Asistencia
{
    public class AVQLlaves
    {
        public Boolean llavesDentro { get; set; }

        public Boolean roboLlaves { get; set; }
    }
}
