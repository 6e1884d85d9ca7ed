using Xunit;

namespace RentaZo.Tests
{
    public class GoogleMTTests
    {
        static string General(string url) => "<GoogleMTOptionsGeneral><ServiceUrl>" + url + "</ServiceUrl></GoogleMTOptionsGeneral>";

        static string Secure(string key) => "<GoogleMTOptionsSecure><ApiKey>" + key + "</ApiKey></GoogleMTOptionsSecure>";

        // Through the host against the stand-in service (the plug-in's service address); the mistake: an API key the
        // service refuses when the host asks for the plug-in's languages, so the host leaves the plug-in out.
        [Fact]
        public void TranslatesThroughTheHostAndIsLeftOutWithARefusedKey()
        {
            using (var server = new GoogleTranslateV2Service.StandInServer(new[] { "key-1" }, "en", "de"))
            {
                var run = new MTPluginRun { PluginId = "GoogleMT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "GoogleMT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-2"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
            }
        }
    }
}
