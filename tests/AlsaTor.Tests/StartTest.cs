/*
 * Checks a fresh start. The root is a Menu with the first and then the second radio tab, and the
 * first tab is printed as current. The row saved to SQLite serializes to the same JSON as a new
 * Settings, so the defaults are stored unchanged.
 */
using AlsaTor.Data;
using AlsaTor.Models;
using AlsaTor.Phone;
using AlsaTor.ViewModels;
using AlsaTor.Views;
using Newtonsoft.Json;
using Xunit;

namespace AlsaTor.Tests
{
    public class StartTest : PhoneTest
    {
        [Fact]
        public void NewInstallShowsBothRadiosAndSavesDefaultSettings()
        {
            var menu = Assert.IsType<Menu>(Program.Start().MainPage);

            Assert.Collection(menu.Children, page => Assert.IsType<FirstRadioPage>(page), page => Assert.IsType<SecondRadioPage>(page));
            Assert.Contains("page: Menu / FirstRadioPage", Output);
            var saved = Eventually(() => new SettingsDatabaseControler(DatabasePath).GetFirstItemAsync().Result, row => row != null);
            Assert.Equal(JsonConvert.SerializeObject(new Settings()), JsonConvert.SerializeObject(saved));
        }
    }
}
