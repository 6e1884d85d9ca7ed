using System.Collections.Generic;
using Xunit;

namespace RentaZo.Tests
{
    public class ZalnoRaTests
    {
        // The options form's saved settings: the proxy the service is reached through, and the account.
        static string General(int port) => "<ZalnoRaGeneralSettings><ProxyIP>127.0.0.1</ProxyIP><ProxyPort>" + port + "</ProxyPort></ZalnoRaGeneralSettings>";

        static string Secure(string clientId) => "<ZalnoRaSecureSettings><UserName>user</UserName><ClientID>" + clientId + "</ClientID></ZalnoRaSecureSettings>";

        // Through the host against the stand-in service (the plug-in's proxy settings): both segments translated. The
        // mistake: a client ID the service does not know, whose refusal each segment carries.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedAccount()
        {
            using (var server = new ZalnoRaService.StandInServer(new Dictionary<string, string> { { "user", "client-1" } }))
            {
                var run = new MTPluginRun { PluginId = "ZalnoRa", Source = "zho-CN", Target = "eng", GeneralSettings = General(server.Port), SecureSettings = Secure("client-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[en-US] Hello", "[en-US] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "ZalnoRa", Source = "zho-CN", Target = "eng", GeneralSettings = General(server.Port), SecureSettings = Secure("client-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(new[] { "unauthorized user user", "unauthorized user user" }, run.Errors);
            }
        }
    }
}
