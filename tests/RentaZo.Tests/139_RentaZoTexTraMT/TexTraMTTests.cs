using Xunit;

namespace RentaZo.Tests
{
    public class TexTraMTTests
    {
        // One engine, English to Japanese (the engine list's row: use, name, languages, address on the server).
        const string General = "<TexTraGeneralSettings><API_MT>1\tEN-JA\t1\t0\thttps://textra.example/api/mt/generalNT_en_ja/\n</API_MT>"
            + "<API_conection_number>1</API_conection_number><Trans_ch_char>true</Trans_ch_char></TexTraGeneralSettings>";

        static string Secure(string server, string secret) => "<TexTraSecureSettings><API_USER>user</API_USER><API_KEY>key-1</API_KEY><API_SECRET>" + secret + "</API_SECRET>"
            + "<API_server_url>" + server + "</API_server_url><API_protocol>http</API_protocol></TexTraSecureSettings>";

        // Through the host against the stand-in server (the settings' server, where the engine's address is moved to);
        // the mistake: a secret the server refuses, whose cause reaches each segment's error.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedSecret()
        {
            using (var server = new TexTraServer.StandInServer("key-1", "secret-1"))
            {
                var run = new MTPluginRun { PluginId = "TexTraMT", Source = "eng", Target = "jpn", GeneralSettings = General, SecureSettings = Secure(server.HostAndPort, "secret-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[ja] Hello", "[ja] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "TexTraMT", Source = "eng", Target = "jpn", GeneralSettings = General, SecureSettings = Secure(server.HostAndPort, "secret-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.All(run.Errors, e => Assert.Contains("401", e));
            }
        }

        // A proxy given with its port in the address and the port box left empty (the settings screen accepts an empty port):
        // the requests go through that address, here the stand-in server itself.
        [Fact]
        public void TranslatesThroughAProxyWhosePortIsLeftEmpty()
        {
            using (var server = new TexTraServer.StandInServer("key-1", "secret-1"))
            {
                string secure = Secure(server.HostAndPort, "secret-1").Replace("</TexTraSecureSettings>",
                    "<proxy>http://" + server.HostAndPort + "</proxy><proxy_port></proxy_port></TexTraSecureSettings>");
                var run = new MTPluginRun { PluginId = "TexTraMT", Source = "eng", Target = "jpn", GeneralSettings = General, SecureSettings = secure,
                    Segments = new[] { "Hello" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[ja] Hello" }, run.Translations);
            }
        }
    }
}
