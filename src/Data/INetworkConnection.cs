/*
 * Network-state contract: callers run CheckNetworkConnexction to refresh IsConnected, then read
 * it.
 */
namespace itMobileApp.Data
{
    public interface INetworkConnection
    {
        bool IsConnected { get; }
        void CheckNetworkConnexction();
    }
}
