using Xunit;

namespace RentaZo.Tests
{
    public class ETranslationMTTests
    {
        static string General(string url) => "<ETranslationMTGeneralSettings><ServiceUrl>" + url + "</ServiceUrl></ETranslationMTGeneralSettings>";

        static string Secure(string password) => "<ETranslationMTSecureSetting><UserName>translator</UserName><Password>" + password + "</Password></ETranslationMTSecureSetting>";

        // Through the host against the stand-in web page; the mistake: a mistyped password, which the page's login refuses,
        // so the plug-in offers no language of the pair and the page gets no text.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedLogin()
        {
            using (var server = new ETranslationService.StandInServer("translator", "secret", "EN", "DE"))
            {
                var run = new MTPluginRun { PluginId = "eTranslationMT", GeneralSettings = General(server.Url), SecureSettings = Secure("secret"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                run = new MTPluginRun { PluginId = "eTranslationMT", GeneralSettings = General(server.Url), SecureSettings = Secure("secrte"),
                    Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "Hello", "Good bye" }, server.Translated);
            }
        }

        // The plug-in's language check as the MT manager asks it, in a new program whose first login the page refuses (a
        // mistyped password): the pair is reported as not supported.
        [Fact]
        public void LanguageCheckAfterARefusedLoginReportsThePairUnsupported() => ProgramStart.InNewProgram(() =>
        {
            using (var server = new ETranslationService.StandInServer("translator", "secret", "EN", "DE"))
            {
                var plugin = (RentaZo.MTInterfaces.PluginDirectorBase)System.Activator.CreateInstance(
                    MTPluginRun.PluginType("RentaZo.ETranslationMT", "RentaZo.ETranslationMT.ETranslationMTPluginDirector"), true);
                Assert.False(plugin.IsLanguagePairSupported(new RentaZo.MTInterfaces.LanguagePairSupportedParams("eng", "ger",
                    new RentaZo.MTInterfaces.PluginSettings(General(server.Url), Secure("secrte")))));
            }
        });
    }
}
