/*
 * Checks that Settings.Language raises PropertyChanged and sets isModified only on a real change:
 * null on a fresh Settings and a repeated "fr" count for nothing, giving one notification in all.
 */
using AlsaTor.Models;
using Xunit;

namespace AlsaTor.Tests
{
    public class SettingsTest
    {
        [Fact]
        public void OnlyARealLanguageChangeIsNotifiedAndMarked()
        {
            var settings = new Settings();
            var changes = 0;
            settings.PropertyChanged += (sender, args) => changes++;

            settings.Language = null;
            Assert.False(settings.isModified);
            settings.Language = "fr";
            settings.Language = "fr";
            Assert.Equal(1, changes);
            Assert.True(settings.isModified);
        }
    }
}
