/*
 * Tests the app's offline handling with a fake INetworkConnection whose static Up flag the tests
 * flip. The constructor registers the fake in DependencyService, and Dispose puts the real
 * NetworkConnection back so later tests see the real network. Results are read from the alert
 * lines the phone prints and from the no-internet label.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AlsaTor.Phone;
using AlsaTor.Services;
using itMobileApp.Data;
using Xamarin.Forms;
using Xunit;

namespace AlsaTor.Tests
{
    public class InternetTest : PhoneTest
    {
        /// <summary>
        /// The exact line the phone's alert handler prints: title, message, then the cancel button
        /// text in brackets.
        /// </summary>
        const string Alert = "alert: Internet: Vous n'êtes pas connecté a internet [Ok]";

        // A connection the test cuts and restores, since it can't cut this machine's network.
        class TestConnection : INetworkConnection
        {
            public static bool Up;
            public bool IsConnected => Up;
            public void CheckNetworkConnexction() { }
        }

        public InternetTest()
        {
            DependencyService.Register<INetworkConnection, TestConnection>();
        }

        [Fact]
        public void LossShowsTheLabelAndAlertsOnceUntilTheConnectionIsBack()
        {
            TestConnection.Up = false;
            Program.Start();
            var label = OnScreen<Label>("Lbl_NoInternet");

            Assert.Contains(Alert, Eventually(() => Output, output => output.Contains(Alert)));
            Assert.True(label.IsVisible);
            Assert.Equal(Constants.NoInternetText, label.Text);
            // Gives repeated checks time to alert again; a single match then shows the alert is
            // raised once while the connection stays down.
            Thread.Sleep(3500);
            Assert.Single(Regex.Matches(Output, Regex.Escape(Alert)));

            TestConnection.Up = true;
            Assert.False(Eventually(() => label.IsVisible, visible => !visible));
        }

        [Fact]
        public async Task ChecksAnswerTheConnectionsStateAndAlertWhenOffline()
        {
            TestConnection.Up = true;
            Program.Start();
            // With the fake up, both checks return true and nothing is alerted; once it is down,
            // both return false and the alert line appears.
            Assert.True(App.ChekIfInternet());
            Assert.True(await App.CheckIfInternetAlertAsync());
            Assert.DoesNotContain("alert:", Output);

            TestConnection.Up = false;
            Assert.False(App.ChekIfInternet());
            Assert.False(await App.CheckIfInternetAlertAsync());
            Assert.Contains(Alert, Output);
        }

        public override void Dispose()
        {
            base.Dispose();
            DependencyService.Register<INetworkConnection, NetworkConnection>();
        }
    }
}
