using Xunit;

namespace RentaZo.Tests
{
    public class WelvoTiaTests
    {
        // The profile chosen in the options form, with the one language pair it serves.
        static string General(string url) => "<WelvoTiaGeneralSettings><ServiceUrl>" + url + "</ServiceUrl><UseAliases>false</UseAliases><ClientProfile>en-de</ClientProfile>"
            + "<SupportedLanguagePairs><ClientLanguagePairInfo><Source>en</Source><Target>de</Target><ProfileName>en-de</ProfileName></ClientLanguagePairInfo></SupportedLanguagePairs></WelvoTiaGeneralSettings>";

        static string Secure(string token) => "<WelvoTiaSecureSettings><ApiToken>" + token + "</ApiToken></WelvoTiaSecureSettings>";

        // Through the host against the stand-in service; the mistake: a token the service refuses, reported in the
        // plug-in's own text for each segment.
        [Fact]
        public void TranslatesThroughTheHostAndReportsAnInvalidToken()
        {
            using (var server = new WelvoTiaService.StandInServer("token-1", "en-de:en:de"))
            {
                var run = new MTPluginRun { PluginId = "WelvoTia", GeneralSettings = General(server.Url), SecureSettings = Secure("token-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "WelvoTia", GeneralSettings = General(server.Url), SecureSettings = Secure("token-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.StartsWith("Invalid token", e));
            }
        }
    }
}
