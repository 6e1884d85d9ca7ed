using Xunit;

namespace RentaZo.Tests
{
    public class MosesMTTests
    {
        static string Settings(string url) => "<MosesMTOptionsGeneral><ServerURL>" + url + "</ServerURL><SourceMTLanguage>eng</SourceMTLanguage><TargetMTLanguage>ger</TargetMTLanguage></MosesMTOptionsGeneral>";

        // Through the host against the stand-in Moses server; the mistake: a server address where nothing listens, whose
        // cause reaches the user in the plug-in's own error text.
        [Fact]
        public void TranslatesThroughTheHostAndReportsTheCause()
        {
            using (var server = new MosesServer.StandInServer("ger"))
            {
                var run = new MTPluginRun { PluginId = "MosesMT", GeneralSettings = Settings(server.Url), Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new[] { "[ger] Hello", "[ger] Good bye" }, run.Translations);
            }
            var refused = new MTPluginRun { PluginId = "MosesMT", GeneralSettings = Settings("http://127.0.0.1:1/RPC2"), Segments = new[] { "Hello", "Good bye" } }.Run();
            Assert.Equal(new string[2], refused.Translations);
            Assert.Contains(refused.Errors, e => e.StartsWith("An error occurred (") && e.Contains("refused"));
        }
    }
}
