/*
 * Body for an assistance request. It carries policy, inciso, location, contact, device identity,
 * driver names, km and a reference, along with the benefit and place types.
 */
using DormeVel.Servicios.Asistencia;
using System;

namespace DormeVel.Rest.Modelo.Asistencia
{
    public class DatosAVQRestRequest
    {
        public string poliza { get; set; }
        public string inciso { get; set; }
        public string latitud { get; set; }
        public string longitud { get; set; }
        public string telefono { get; set; }
        public string pushToken { get; set; }
        public string uuid { get; set; }
        /// <summary>
        /// This is a public field, not a property; Json.NET serializes public fields by default, so
        /// it still reaches the JSON.
        /// </summary>
        public TipoDispositivoEnum tipoDispositivo;

        public TipoAsistencia tipoBeneficio;
        public TipoLugar tipoLugar { get; set; }
        public string nombreCond { get; set; }
        public string apCond { get; set; }
        public string amCond { get; set; }
        public string km { get; set; }
        public string referencia { get; set; }
        /// <summary>
        /// Typed Object so any detail class can be attached; Json.NET serializes the runtime type's
        /// members.
        /// </summary>
        public Object preguntas { get; set; }
    }
}
