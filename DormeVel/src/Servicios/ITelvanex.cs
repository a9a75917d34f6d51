/*
 * A contract with one synchronous NIP check returning bool and three async queries keyed by poliza
 * and inciso, returning one Geolocalizacion, a Velocidad list or a Geolocalizacion list.
 */
using DormeVel.Rest.Modelo.Telvanex;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public interface ITelvanex
    {
        bool validaNip(string nip);
        Task<Geolocalizacion> consultaGeolocalizacion(string poliza, string inciso);
        Task<List<Velocidad>> consultaAlarmaVelocidad(string poliza, string inciso);
        Task<List<Geolocalizacion>> consultaMovimientos(string poliza, string inciso);
    }
}
