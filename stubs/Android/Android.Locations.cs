// Stands in for Android.Locations and Android.Net of Mono.Android: where the phone is (set by the
// device) and whether it is online (from the machine's network interfaces).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Android.OS;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public virtual double Latitude { get; set; }
        public virtual double Longitude { get; set; }
    }

    // Keeps each provider's state and last fix; the device sets them, the listeners hear of them.
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";

        readonly Dictionary<string, bool> enabled = new Dictionary<string, bool>();
        readonly Dictionary<string, Location> last = new Dictionary<string, Location>();
        readonly List<KeyValuePair<string, ILocationListener>> listeners = new List<KeyValuePair<string, ILocationListener>>();

        public virtual bool IsProviderEnabled(string provider) { return enabled.TryGetValue(provider, out bool e) && e; }

        // A provider that is off knows no location.
        public virtual Location GetLastKnownLocation(string provider) { return IsProviderEnabled(provider) && last.TryGetValue(provider, out Location l) ? l : null; }

        public virtual void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            // minTimeMs and minDistanceM are ignored, so every fix the device sets reaches the
            // listener, where Android spaces updates by them.
            listeners.Add(new KeyValuePair<string, ILocationListener>(provider, listener));
        }

        public virtual void RemoveUpdates(ILocationListener listener) { listeners.RemoveAll(l => l.Value == listener); }

        public void SetProviderEnabled(string provider, bool on)
        {
            enabled[provider] = on;
            foreach (var l in listeners.Where(l => l.Key == provider).ToList())
                if (on) l.Value.OnProviderEnabled(provider); else l.Value.OnProviderDisabled(provider);
        }

        public void SetLocation(Location location)
        {
            last[location.Provider] = location;
            if (location.Provider != PassiveProvider) last[PassiveProvider] = location;
            foreach (var l in listeners.Where(l => l.Key == location.Provider || l.Key == PassiveProvider).ToList())
                l.Value.OnLocationChanged(location);
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string uri;
        Uri(string uri) { this.uri = uri; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public override string ToString() { return uri; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public virtual NetworkInfo ActiveNetworkInfo
        {
            get
            {
                // A loopback interface that is not down is enough to count as online here, unlike
                // Android, where loopback is never the active network.
                bool up = NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up
                    || (i.NetworkInterfaceType == NetworkInterfaceType.Loopback && i.OperationalStatus != OperationalStatus.Down));
                return up ? new NetworkInfo() : null;
            }
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }
        /// <summary>
        /// Always true here, even while the machine is still connecting.
        /// </summary>
        public virtual bool IsConnectedOrConnecting { get { return true; } }
    }
}
