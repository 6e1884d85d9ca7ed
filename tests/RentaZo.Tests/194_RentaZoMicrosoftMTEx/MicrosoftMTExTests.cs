using Xunit;

namespace RentaZo.Tests
{
    public class MicrosoftMTExTests
    {
        // Through the host against the stand-in translator (the plug-in's custom endpoint); the mistake: a subscription key
        // the service refuses, whose cause reaches each segment's error.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedKey()
        {
            using (var server = new MicrosoftTranslatorService.StandInServer("key-1"))
            {
                string general = "<OptionsGeneral><CustomEndpoint>" + server.Url + "</CustomEndpoint></OptionsGeneral>";
                var run = new MTPluginRun { PluginId = "MicrosoftMTEx", GeneralSettings = general, SecureSettings = "<OptionsSecure><SubscriptionKey>key-1</SubscriptionKey></OptionsSecure>",
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "MicrosoftMTEx", GeneralSettings = general, SecureSettings = "<OptionsSecure><SubscriptionKey>key-2</SubscriptionKey></OptionsSecure>",
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Contains("401", e));
            }
        }
    }
}
