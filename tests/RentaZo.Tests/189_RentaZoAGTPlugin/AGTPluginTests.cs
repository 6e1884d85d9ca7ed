using Xunit;

namespace RentaZo.Tests
{
    public class AGTPluginTests
    {
        // Bundles translated through the host's rich lookup against the stand-in AGT service (the plug-in's custom service
        // URL); the mistake: an empty API key, which the service refuses and the plug-in reports for each segment.
        [Fact]
        public void TranslatesBundlesThroughTheHost()
        {
            using (var server = new AGTService.StandInServer(new[] { "key-1" }, "eng", "ger"))
            {
                string general = "<AGTGeneralSettings><CustomServiceUrl>" + server.Url + "</CustomServiceUrl><SupportedLangCodes><string>eng</string><string>ger</string></SupportedLangCodes><TextType>Plain</TextType></AGTGeneralSettings>";
                var run = new MTPluginRun { PluginId = "MemoQAGT", Rich = true, GeneralSettings = general, SecureSettings = "<AGTSecureSettings><ApiKey>key-1</ApiKey></AGTSecureSettings>",
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[ger] Hello", "[ger] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "MemoQAGT", Rich = true, GeneralSettings = general, SecureSettings = "<AGTSecureSettings><ApiKey></ApiKey></AGTSecureSettings>",
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
            }
        }
    }
}
