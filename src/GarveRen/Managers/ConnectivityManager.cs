using System.Net.NetworkInformation;
using Alvoro.Interfaces;
using GarveRen.Managers;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConnectivityManager))]

namespace GarveRen.Managers
{
    /// <summary>
    /// Network state of the device.
    /// </summary>
    public class ConnectivityManager : IConnectivityManager
    {
        /// <summary>
        /// True while a network connection other than the loopback one is up.
        /// </summary>
        public bool IsOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
