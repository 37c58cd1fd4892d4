// Stand-in for Plugin.Connectivity.CrossConnectivity of the Xam.Plugin.Connectivity package. It
// answers from the network setting of the host (the stand-in device), which switches it with
// SetConnected; until a host does, the network reads as connected.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly DeviceConnectivity implementation = new DeviceConnectivity();

        public static bool IsSupported => true;

        public static IConnectivity Current => implementation;

        /// <summary>
        /// Host side: turns the network on or off. A change raises ConnectivityChanged.
        /// </summary>
        public static void SetConnected(bool isConnected)
        {
            implementation.SetConnected(isConnected);
        }

        private class DeviceConnectivity : IConnectivity
        {
            private readonly object _lock = new object();
            private bool _isConnected = true;

            public bool IsConnected
            {
                get { lock (_lock) { return _isConnected; } }
            }

            public event ConnectivityChangedEventHandler ConnectivityChanged;

            public void SetConnected(bool isConnected)
            {
                lock (_lock)
                {
                    if (_isConnected == isConnected)
                    {
                        return;
                    }
                    _isConnected = isConnected;
                }
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            }

            public void Dispose()
            {
            }
        }
    }
}
