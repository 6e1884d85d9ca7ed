using System;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    public class ITranslate4MTTests
    {
        // The plug-in keeps its settings in its own file (as its options dialog saves them after the key check).
        static string Settings(string url, string key) =>
            "<ITranslate4Settings><APIKey>" + key + "</APIKey><SrcLangCodes><string>en</string><string>de</string></SrcLangCodes>"
            + "<TrgLangCodes><string>en</string><string>de</string></TrgLangCodes><ProviderNames><StringPair><Key>en.de</Key><Value>Stand-in</Value></StringPair></ProviderNames>"
            + "<InsertRequiredTags>true</InsertRequiredTags><ServiceUrl>" + url + "</ServiceUrl><PluginEnabled>true</PluginEnabled><LanguagesLoaded>true</LanguagesLoaded></ITranslate4Settings>";

        // Through the host (an older-contract plug-in) against the stand-in service; the mistake: a key the service
        // refuses (403), reported for each segment.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedKey()
        {
            // Where the plug-in reads it: the user's folder, or the machine's where no user answers (Mono's processes).
            string file = Path.Combine(Environment.UserInteractive ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo")
                : RentaZo.Common.AppDefines.AppDataBasePath, "Plugins", "ITranslate4Settings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var server = new ITranslate4Service.StandInServer(new[] { "key-1" }, "en", "de"))
            try
            {
                File.WriteAllText(file, Settings(server.Url, "key-1"));
                var run = new MTPluginRun { PluginId = "ITranslate4MT", Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Empty(run.Errors);
                Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                File.WriteAllText(file, Settings(server.Url, "key-2"));
                run = new MTPluginRun { PluginId = "ITranslate4MT", Segments = new[] { "Hello", "Good bye" } }.Run();
                Assert.Equal(new string[2], run.Translations);
                Assert.Equal(2, run.Errors.Length);
                Assert.StartsWith("[iTranslate4.eu] Communication error: The service refused the request", run.Errors[0]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
