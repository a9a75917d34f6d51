/*
 * Wraps several PolizaRenovar entries under one polizas list property.
 */
using System.Collections.Generic;

namespace DormeVel.Rest.Modelo.Poliza
{
    public class RenovacionPolizaRestRequest
    {
        public List<PolizaRenovar> polizas { get; set; }
    }
}
