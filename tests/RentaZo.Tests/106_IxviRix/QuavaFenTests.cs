using System.Linq;
using Xunit;

namespace RentaZo.Tests
{
    public class QuavaFenTests
    {
        // The options form's saved settings: the service address, and the template chosen for a pair with its tags option.
        static string General(string url) => "<QuavaFenGeneralOptions><SelectedLanguagesAndFormatting><string>en-de;general;None</string>"
            + "</SelectedLanguagesAndFormatting><APIEndpoint>" + url + "</APIEndpoint></QuavaFenGeneralOptions>";

        static string Secure(string token) => "<QuavaFenSecureOptions><Password>" + token + "</Password></QuavaFenSecureOptions>";

        // Through the host against the stand-in service (the plug-in's APIEndpoint setting): both segments translated with
        // the pair's template. The mistake: a pair with no template chosen, which each segment reports with the plug-in's
        // own message.
        [Fact]
        public void TranslatesThroughTheHostAndReportsAPairWithNoTemplate()
        {
            using (var server = new QuavaFenService.StandInServer(new[] { "token-1" }, "general:en-de"))
            {
                var run = new MTPluginRun { PluginId = "QuavaFen", GeneralSettings = General(server.Url), SecureSettings = Secure("token-1"), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "QuavaFen", GeneralSettings = General(server.Url), SecureSettings = Secure("token-1"), Target = "fre", Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Contains("not set up", run.Errors.First());
            }
        }
    }
}
