/*
 * Decides whether two latitude/longitude points, given in degrees, lie within a set number of
 * meters of each other. It uses the haversine great-circle formula on a sphere of radius 6371 km,
 * and ToRadians converts every angle it needs.
 */
using System;
namespace DormeVel
{
    public class CalcularDistancia
    {
        public bool metros(double latUsuario, double lonUsuario, double latAjustador, double lonAjustador, double metros_cercanos)
        {
            var latDistance = latAjustador - latUsuario;
            var lonDistance = lonAjustador - lonUsuario;
            var EarthRadiusKm = 6371;
            var lat1 = ToRadians(latDistance);
            var lon1 = ToRadians(lonDistance);
            var a = Math.Sin(lat1 / 2) * Math.Sin(lat1 / 2) + Math.Sin(lon1 / 2) * Math.Sin(lon1 / 2) * Math.Cos(ToRadians(latUsuario)) *
                   Math.Cos(ToRadians(latAjustador));
            var c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            var distance = EarthRadiusKm * c;

            // The distance is in kilometers, so it is scaled to meters, and the limit is
            // inclusive. Example: points 0.01° apart in latitude only give about 1.112 km, which
            // is 1112 m, so the result is true for any limit of 1112 or more.
            if ((distance * 1000) <= metros_cercanos)
            {
                return true;
            }
            return false;
        }

        public double ToRadians(double val) {
            return (Math.PI / 180) * val;
        }
    }
}
