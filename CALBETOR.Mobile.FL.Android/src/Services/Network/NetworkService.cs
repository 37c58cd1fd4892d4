/*
 * Wraps the Connectivity plugin's shared instance: IsConnected reads its current state, and each
 * connectivity change is re-raised as OnConnectivityChanged carrying only the connected flag.
 */
using Plugin.Connectivity;

namespace CALBETOR.Mobile.FL.Android.Services.Network
{
    public class NetworkService : INetworkService
    {
        public NetworkService()
        {
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                OnConnectivityChanged?.Invoke(this, args.IsConnected);
            };
        }

        public event System.EventHandler<bool> OnConnectivityChanged;

        public bool IsConnected()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
