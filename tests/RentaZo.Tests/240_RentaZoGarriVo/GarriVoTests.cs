using Xunit;

namespace RentaZo.Tests
{
    public class GarriVoTests
    {
        static string General(string url, string system) => "<GarriVoGeneralSettings><ServiceUrl>" + url + "</ServiceUrl><Systems><GarriVoSystemChoice>"
            + "<SourceLanguage>en</SourceLanguage><TargetLanguage>de</TargetLanguage><SystemID>" + system + "</SystemID></GarriVoSystemChoice></Systems></GarriVoGeneralSettings>";

        static string Secure(string clientId) => "<GarriVoSecureSettings><ClientId>" + clientId + "</ClientId></GarriVoSecureSettings>";

        // Through the host against the stand-in service (the plug-in's service address); the mistake: a client ID the
        // service does not know, whose fault reaches each segment.
        [Fact]
        public void TranslatesThroughTheHostAndReportsAnUnknownClientId()
        {
            using (var server = new GarriVoService.StandInServer(new[] { "client-1" }, new[] { "smt-1", "en", "de" }))
            {
                var run = new MTPluginRun { PluginId = "GarriVo", GeneralSettings = General(server.Url, "smt-1"), SecureSettings = Secure("client-1"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "GarriVo", GeneralSettings = General(server.Url, "smt-1"), SecureSettings = Secure("client-2"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.All(run.Errors, e => Assert.Contains("Invalid client ID", e));
                Assert.NotEmpty(run.Errors);
            }
        }
    }
}
