using Xunit;

namespace RentaZo.Tests
{
    public class FenneViaTests
    {
        static string General(string url) => "<FenneViaGeneralSettings><ServiceUrl>" + url + "</ServiceUrl></FenneViaGeneralSettings>";

        static string Secure(string key) => "<FenneViaSecureSetting><LicenseKey>" + key + "</LicenseKey></FenneViaSecureSetting>";

        // Through the host against the stand-in service; the mistake: a mistyped licence key, which the service refuses and
        // whose cause reaches each segment's error.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedLicenseKey()
        {
            using (var server = new FenneViaService.StandInServer("key-1", "en", "de"))
            {
                var run = new MTPluginRun { PluginId = "FenneVia", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "FenneVia", GeneralSettings = General(server.Url), SecureSettings = Secure("key-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Contains("Invalid license key", e));
            }
        }
    }
}
