using Xunit;

namespace RentaZo.Tests
{
    public class TorvarexGatewayTests
    {
        static string General(string url) => "<TorvarexGatewayGeneralSettings><Uri>" + url + "</Uri><UserName>translator</UserName></TorvarexGatewayGeneralSettings>";

        static string Secure(string password) => "<TorvarexGatewaySecureSettings><Password>" + password + "</Password></TorvarexGatewaySecureSettings>";

        // Through the host against the stand-in gateway (signed SOAP calls); the mistake: a mistyped password, whose
        // signature the gateway refuses, so the plug-in finds no engine of the pair and looks nothing up.
        [Fact]
        public void TranslatesThroughTheHostAndRefusesAWrongSignature()
        {
            using (var server = new TorvarexGateway.StandInServer("translator", "secret", new[] { "General", "en", "de", "engine-key-1" }))
            {
                var run = new MTPluginRun { PluginId = "ValreLix", GeneralSettings = General(server.Url), SecureSettings = Secure("secret"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "ValreLix", GeneralSettings = General(server.Url), SecureSettings = Secure("secrte"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Empty(run.Errors);
            }
        }
    }
}
