using RentaZo.MTInterfaces;
using Xunit;

namespace RentaZo.Tests
{
    public class PluginSettingsObjectTests
    {
        public class General { public string Domain = "d"; }
        public class Secure { public string Key; }

        [Fact]
        public void SettingsRoundTripThroughXmlAndEmptyPartsFallBackToDefaults()
        {
            var stored = new PluginSettingsObject<General, Secure>(new General { Domain = "legal" }, new Secure { Key = "k1" }).GetSerializedSettings();
            var back = new PluginSettingsObject<General, Secure>(stored);
            Assert.Equal("legal", back.GeneralSettings.Domain);
            Assert.Equal("k1", back.SecureSettings.Key);

            var empty = new PluginSettingsObject<General, Secure>(new PluginSettings(null, ""));
            Assert.Null(new PluginSettings("x", "").SecureSettings);
            Assert.Equal("d", empty.GeneralSettings.Domain);
            Assert.NotNull(empty.SecureSettings);
        }
    }
}
