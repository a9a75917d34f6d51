using System;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using DormeVel.Modelo.Validacion;

namespace DormeVel.Droid.Utils
{
    /// <summary>
    /// Clase que realizar la localización del celular.
    /// </summary>
    public class LocationQM : Java.Lang.Object, ILocationListener
    {
        /// <summary>
        /// Both fields hold the same system LocationManager; they are split only to separate the
        /// network and GPS calls.
        /// </summary>
        LocationManager mLocationManager;
        LocationManager mLocationManagerNetwork;
        Location location;
        Activity activity;
        Validaciones validaciones;
        /// <summary>
        /// True while updates are registered, so getLocation does not register them a second time.
        /// </summary>
        bool isInit;

        /// <summary>
        /// Método constructor.
        /// </summary>
        /// <param name="activity">Activity que usará la funcionalidad.</param>
        public LocationQM(Activity activity)
        {
            validaciones = new Validaciones(activity);
            mLocationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
            mLocationManagerNetwork = (LocationManager)activity.GetSystemService(Context.LocationService);
        }

        /// <summary>
        /// Inicializar la funcionalidad de localización.
        /// </summary>
        public void initLocation()
        {
            Modelo.Validacion.PermissionVal isPermission = validaciones.isPermissionGps();
            ProviderVal isProvider = validaciones.isProviderEnabled();

            // Without permission or an enabled provider nothing happens, and getLocation will
            // register updates itself on its first call.
            if (isPermission == PermissionVal.Success && isProvider == ProviderVal.Success)
            {
                // The network fix is tried first, with GPS as the fallback; updates are registered
                // only when neither has a cached fix.
                location = mLocationManagerNetwork.GetLastKnownLocation(LocationManager.NetworkProvider);
                if (location == null)
                {
                    location = mLocationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                    if (location == null)
                    {
                        isInit = true;
                        // Requests updates every 100 ms or every 100 m from both providers, with
                        // this object as the listener.
                        mLocationManager.RequestLocationUpdates(LocationManager.GpsProvider, 100, 100, this);
                        mLocationManagerNetwork.RequestLocationUpdates(LocationManager.NetworkProvider, 100, 100, this);
                    }
                }
            }
        }

        /// <summary>
        /// Obtener la localización del celular.
        /// </summary>
        /// <returns>Localización del celular.</returns>
        public Location getLocation()
        {
            // This overwrites any fix received through OnLocationChanged, so a listener update is
            // only returned when no cached fix exists.
            location = mLocationManagerNetwork.GetLastKnownLocation(LocationManager.NetworkProvider);
            if (location == null)
            {
                location = mLocationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                if (location != null)
                {
                    // A cached GPS fix ends listening; a network fix returns without removing the
                    // listener.
                    removeListener();
                    return location;
                }
            }
            else
            {
                return location;
            }

            if (!isInit)
            {
                isInit = true;
                mLocationManager.RequestLocationUpdates(LocationManager.GpsProvider, 100, 100, this);
                mLocationManagerNetwork.RequestLocationUpdates(LocationManager.NetworkProvider, 100, 100, this);
            }

            // Returns null while no fix exists yet; callers must retry later.
            if (location == null)
                return null;

            if (location != null)
                removeListener();

            return location;
        }

        /// <summary>
        /// Eliminar la funcionalidad de localización.
        /// </summary>
        public void removeListener()
        {
            // Exceptions from RemoveUpdates are swallowed so removal can be called at any time,
            // even when nothing is registered.
            try
            {
                isInit = false;
                mLocationManager.RemoveUpdates(this);
                mLocationManagerNetwork.RemoveUpdates(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cambios de localización (posición).
        /// </summary>
        /// <param name="location">Localización (posición).</param>
        public void OnLocationChanged(Location location)
        {
            this.location = location;
        }

        /// <summary>
        /// Desactivación de la funcionalidad de localización.
        /// </summary>
        /// <param name="provider">Nombre de proveedor de localización.</param>
        public void OnProviderDisabled(string provider)
        {
        }

        /// <summary>
        /// Activación de la funcionalidad de localización.
        /// </summary>
        /// <param name="provider">Nombre de proveedor de localización.</param>
        public void OnProviderEnabled(string provider)
        {
        }

        /// <summary>
        /// Cambios de estado de la funcionalidad de localización.
        /// </summary>
        /// <param name="provider">Nombre de proveedor de localización.</param>
        /// <param name="status">Estado de la funcionalidad de localización.</param>
        /// <param name="extras">Data extra</param>
        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}
