using Xunit;

namespace RentaZo.Tests
{
    public class SystranMTTests
    {
        static string General(string url) => "<OptionsGeneral><LanguagePairs><LanguagePair><SrcLangCode>en</SrcLangCode><TrgLangCode>de</TrgLangCode></LanguagePair></LanguagePairs>"
            + "<Url>" + url + "</Url><Version>Systran8</Version></OptionsGeneral>";

        static string Secure(string key) => "<OptionsSecure><ApiKey>" + key + "</ApiKey></OptionsSecure>";

        // Through the host against the stand-in SYSTRAN version 8 server (the plug-in's Url setting); the mistake: an empty
        // API key, which the server refuses, and the plug-in reports it for each segment with the server's answer.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedKey()
        {
            using (var server = new SystranServer.StandInServer(new[] { "key-1" }, new[] { "en", "de" }))
            {
                var run = new MTPluginRun { PluginId = "SystranMT", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "SystranMT", GeneralSettings = General(server.Url), SecureSettings = Secure(""), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Equal("SYSTRAN MT translation error. | 401 Unauthorized: {\"error\":{\"message\":\"Invalid API key\"}}", e));
            }
        }
    }
}
