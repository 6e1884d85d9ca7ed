using Xunit;

namespace RentaZo.Tests
{
    public class DeepLV2MTTests
    {
        static string General(string url) => "<DeepLMTPluginGeneralSetting><ServiceUrl>" + url + "</ServiceUrl></DeepLMTPluginGeneralSetting>";

        static string Secure(string key) => "<DeepLMTPluginSecureSetting><AuthKey>" + key + "</AuthKey></DeepLMTPluginSecureSetting>";

        // Through the host against the stand-in service (the plug-in's service address); the mistake: an API key the
        // service refuses when the plug-in asks for its languages, so the host leaves the plug-in out.
        [Fact]
        public void TranslatesThroughTheHostAndIsLeftOutWithARefusedKey()
        {
            using (var server = new DeepLService.StandInServer(new[] { "key-1" }, "EN", "DE"))
            {
                var run = new MTPluginRun { PluginId = "DeepLV2MT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[DE] Hello", "[DE] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "DeepLV2MT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-2"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
            }
        }
    }
}
