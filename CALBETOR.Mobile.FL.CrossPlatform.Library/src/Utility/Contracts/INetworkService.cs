/*
 * Exposes a read-only connectivity flag for callers to check before network work.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Contracts
{
    public interface INetworkService
    {
        bool IsConnected { get; }
    }
}
