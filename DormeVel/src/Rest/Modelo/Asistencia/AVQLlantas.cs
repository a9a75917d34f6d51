/*
 * Holds tire-assistance flags: whether the spare is usable, and whether a security lug nut exists
 * and is at hand.
 */
using System;

namespace DormeVel.Rest.Modelo.Asistencia
{
    public class AVQLlantas
    {
        public Boolean refaccionBuenEstado { get; set; }

        public Boolean birloSeguridad { get; set; }

        public Boolean birloSeguridadMano { get; set; }
    }
}
