/*
 * Reports whether the device has a network connection, reading the Connectivity plugin's current
 * state each time IsConnected is read.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Contracts;
using Plugin.Connectivity;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility
{
    public class NetworkService : INetworkService
    {
        /// <summary>
        /// Nothing is cached, so each read reflects the plugin's state at that moment.
        /// </summary>
        public bool IsConnected => CrossConnectivity.Current.IsConnected;

       public NetworkService()
        {
        }
    }
}
