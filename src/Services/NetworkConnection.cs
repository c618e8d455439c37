/*
 * DependencyService implementation whose IsConnected keeps the last CheckNetworkConnexction result
 * and stays false until the first call.
 */
using System.Net.NetworkInformation;
using itMobileApp.Data;
using Xamarin.Forms;

[assembly: Dependency(typeof(AlsaTor.Services.NetworkConnection))]
namespace AlsaTor.Services
{
    public class NetworkConnection : INetworkConnection
    {
        public bool IsConnected { get; private set; }

        public void CheckNetworkConnexction()
        {
            IsConnected = NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
