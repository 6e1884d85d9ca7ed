using Xunit;

namespace RentaZo.Tests
{
    public class MiteRenTests
    {
        static string General(string url) => "<MiteRenGeneralSettings><Username>translator</Username><ServiceUrl>" + url + "</ServiceUrl></MiteRenGeneralSettings>";

        static string Secure(string credential) => "<MiteRenSecureSetting><Credential>" + credential + "</Credential></MiteRenSecureSetting>";

        // Through the host against the stand-in service; the mistake: a mistyped API key, which the service's credential
        // check refuses, so the plug-in makes no engine and the service gets no text.
        [Fact]
        public void TranslatesThroughTheHostAndRefusesAnInvalidKey()
        {
            using (var server = new MiteRenService.StandInServer("key-1", "translator", 1000, "eng", "en", "ger", "de"))
            {
                var run = new MTPluginRun { PluginId = "MiteRen", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "MiteRen", GeneralSettings = General(server.Url), SecureSettings = Secure("key-2"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(new[] { "Hello", "Good bye" }, server.Translated);

                // An empty segment between two others: each translation lands on its own segment.
                run = new MTPluginRun { PluginId = "MiteRen", GeneralSettings = General(server.Url), SecureSettings = Secure("key-1"),
                    Segments = new[] { "Hello", "", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "", "[de] Good bye" }, run.Translations);
            }
        }
    }
}
