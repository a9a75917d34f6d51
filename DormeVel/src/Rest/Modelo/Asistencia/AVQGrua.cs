/*
 * Holds tow-truck assistance details: who hands the vehicle over and who receives it, the
 * mechanical fault, passenger count, vehicle type, transmission, and several yes/no conditions of
 * the vehicle.
 */
using System;

namespace DormeVel.Rest.Modelo.Asistencia
{
    public class AVQGrua
    {
        public Boolean acompanaGrua { get; set; }

        public String quienEntrega { get; set; }

        public String quienRecibe { get; set; }

        public String fallaMecanica { get; set; }

        public int numPasajeros { get; set; }

        public String tipoVehiculo { get; set; }

        public Boolean unidadCargada { get; set; }

        public Boolean estacionamiento { get; set; }

        public Boolean llantaGira { get; set; }

        public Boolean neutral { get; set; }

        public Boolean blindada { get; set; }

        /// <summary>
        /// The tow coordinates are strings, held apart from the request's own latitud/longitud.
        /// </summary>
        public string latitudGrua { get; set; }
        public string longitudGrua { get; set; }

        public string transmision { get; set; }
    }
}
