using Xunit;

namespace RentaZo.Tests
{
    public class MiraiCotohaTranslatorTests
    {
        // A pre-edit entry (whole word) changes the source before it is sent.
        const string General = "<MiraiCotohaTranslatorGeneralSettings><LangFrom>ja</LangFrom><LangTo>en</LangTo><PreeditEnableConversionTable>true</PreeditEnableConversionTable>"
            + "<PreeditTableEntries><TableEntry><IsEnabled>true</IsEnabled><FindWhat>bye</FindWhat><ReplaceWith>night</ReplaceWith><MatchWholeWord>true</MatchWholeWord></TableEntry></PreeditTableEntries>"
            + "</MiraiCotohaTranslatorGeneralSettings>";

        static string Secure(string url, string key) => "<MiraiCotohaTranslatorSecureSettings><Url>" + url + "</Url><ApiKey>" + key + "</ApiKey></MiraiCotohaTranslatorSecureSettings>";

        // Through the host against the stand-in service; the mistake: an API key the service refuses, whose reason
        // reaches each segment's error.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedKey()
        {
            using (var server = new MiraiTranslatorService.StandInServer("key-1"))
            {
                var run = new MTPluginRun { PluginId = "MiraiCotohaTranslator", Source = "jpn", Target = "eng", GeneralSettings = General, SecureSettings = Secure(server.Url, "key-1"),
                    Segments = new[] { "Hello", "Good bye byes" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[en] Hello", "[en] Good night byes" }, run.Translations);

                run = new MTPluginRun { PluginId = "MiraiCotohaTranslator", Source = "jpn", Target = "eng", GeneralSettings = General, SecureSettings = Secure(server.Url, "key-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Contains("invalid API key", e));
            }
        }
    }
}
