/*
 * Holds jump-start details, with one flag saying whether a jump-start was already tried.
 */
using System;

namespace DormeVel.Rest.Modelo.Asistencia
{
    public class AVQPasoCorriente
    {
        public Boolean intentoPasar { get; set; }
    }
}
