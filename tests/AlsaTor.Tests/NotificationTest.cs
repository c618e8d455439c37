/*
 * Tests how pushed and opened notifications change settings and navigation. Pushes go through the
 * stub's Receive, and the saved row is polled from the SQLite file. Restart rebuilds the app with
 * App.Settings cleared, so the next start works from what was saved.
 */
using AlsaTor.Data;
using AlsaTor.Models;
using AlsaTor.Phone;
using Xamarin.Essentials;
using Xunit;

namespace AlsaTor.Tests
{
    public class NotificationTest : PhoneTest
    {
        /// <summary>
        /// Opens the database afresh on each poll until a row exists and passes done, so a save
        /// still running in the background is awaited; after the last try it returns whatever row
        /// was read.
        /// </summary>
        Settings Saved(System.Func<Settings, bool> done) =>
            Eventually(() => new SettingsDatabaseControler(DatabasePath).GetFirstItemAsync().Result, row => row != null && done(row));

        void Restart()
        {
            Program.App.MainPage.SendDisappearing();
            // Without this, Start would reuse the settings already in memory instead of the saved
            // row.
            App.Settings = null;
            Program.Start();
        }

        [Fact]
        public void NewerCriticalVersionGatesTheNextStartOnUpdatePage()
        {
            Program.Start();
            Program.Run("push CriticalVersion=99.0");

            // A critical version above the running one sets ShouldUpdate and stores it as
            // DestinationVersion; the next start opens UpdatePage.
            Assert.Equal("99.0", Saved(row => row.ShouldUpdate).DestinationVersion);
            Restart();
            Assert.EndsWith("page: UpdatePage\n", Output);
            Program.Run("tap UpdateBtn");
            Assert.Contains("open https://play.google.com/store/apps/details?id=org.mirator.AndroidApp", Output);
        }

        [Fact]
        public void VersionNotNewerThanTheRunningOneIsNoUpdate()
        {
            Program.Start();
            // Lower than the test host's version 15.0.0.0, though higher as text.
            Program.Run("push CriticalVersion=9.0");
            Assert.False(App.Settings.ShouldUpdate);
            Assert.Null(App.Settings.DestinationVersion);

            // A destination equal to the running version is not treated as an update, so the
            // restart still lands on the first radio tab.
            Program.Run($"push DestinationVersion={AppInfo.Version} ShouldUpdate=True");
            Saved(row => row.ShouldUpdate);
            Restart();
            Assert.EndsWith("page: Menu / FirstRadioPage\n", Output);

            Program.Run("push DestinationVersion=9.0");
            Saved(row => row.DestinationVersion == "9.0");
            Restart();
            Assert.EndsWith("page: Menu / FirstRadioPage\n", Output);
        }

        [Fact]
        public void PushedSettingsArriveTypedAndSaved()
        {
            Program.Start();
            // The empty Radio1Url value keeps the default, while the number and boolean arrive
            // typed in the saved row.
            Program.Run("push Radio2Url=http://127.0.0.1:9/radio2 RtvInfosPeriodeTime=3000 ShouldUpdate=True Radio1Url=");

            var saved = Saved(row => row.RtvInfosPeriodeTime == 3000);
            Assert.Equal("http://127.0.0.1:9/radio2", saved.Radio2Url);
            Assert.True(saved.ShouldUpdate);
            Assert.Equal(new Settings().Radio1Url, saved.Radio1Url);
        }

        [Fact]
        public void OpenedNotificationOpensItsPage()
        {
            Program.Start();
            Program.Run("open title=News");
            Assert.DoesNotContain("open ", Output);

            Program.Run("open urlPage=https://station.example/news");
            Assert.Contains("open https://station.example/news", Output);
        }
    }
}
