/*
 * Plain data holder for a policy deletion request, carrying the policy, its inciso, the policy
 * number and the device uuid; it has no behavior.
 */
using System;
using DormeVel.Exceptions;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Informacion;

namespace DormeVel
{
    public class EliminarPolizaRestRequest
    {
        public String poliza { get; set; }
        public String inciso { get; set; }
        public String numPoliza { get; set; }
        public String uuid { get; set; }
    }
}
