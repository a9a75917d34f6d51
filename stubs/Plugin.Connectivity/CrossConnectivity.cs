// Stand-in for Xam.Plugin.Connectivity (not served here): only CrossConnectivity.Current.IsConnected,
// which the core calls. It answers from the machine's real network interfaces, loopback included,
// since the insurer stand-in listens there.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity : Abstractions.IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Any(i => i.OperationalStatus == OperationalStatus.Up
                        || (i.NetworkInterfaceType == NetworkInterfaceType.Loopback && i.OperationalStatus != OperationalStatus.Down));
            }
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}
