using Xunit;

namespace RentaZo.Tests
{
    public class TortaliaMTTests
    {
        // The account's engines as the options form stores them after loading them from the service.
        static string General(string url) => "<TortaliaMTGeneralSettings><Engines><EngineModel><Id>7</Id><Name>General en-de</Name>"
            + "<SourceLanguage>en</SourceLanguage><TargetLanguage>de</TargetLanguage></EngineModel></Engines><ServiceUrl>" + url + "</ServiceUrl></TortaliaMTGeneralSettings>";

        static string Secure(string key) => "<TortaliaMTSecureSettings><ApiKey>" + key + "</ApiKey></TortaliaMTSecureSettings>";

        // Through the host against the stand-in service; the mistake: a mistyped API key, refused with the service's message.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedKey()
        {
            using (var server = new TortaliaService.StandInServer("key-1", new[] { "7", "General en-de", "en", "de" }))
            {
                var run = new MTPluginRun { PluginId = "TortaliaMT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "TortaliaMT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Contains("Invalid API key", e));
            }
        }
    }
}
