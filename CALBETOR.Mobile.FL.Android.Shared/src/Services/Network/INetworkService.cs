/*
 * Connectivity contract: a bool change event plus a direct IsConnected check.
 */
using System;

namespace CALBETOR.Mobile.FL.Android.Services.Network
{
    public interface INetworkService
    {
        event EventHandler<bool> OnConnectivityChanged;
        bool IsConnected();
    }
}
