using System;
using System.IO;
using Xunit;

namespace RentaZo.Tests
{
    public class PelteTorTests
    {
        // Through the host against the stand-in service, with the plug-in's own settings file (an older plug-in: the host
        // hands it no settings); the mistake: a mistyped password, which the service refuses with its message.
        [Fact]
        public void TranslatesThroughTheHostAndReportsARefusedAccount()
        {
            // Where the plug-in reads it: the user's folder, or the machine's where no user answers (Mono's processes).
            var file = Path.Combine(Environment.UserInteractive ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo")
                : RentaZo.Common.AppDefines.AppDataBasePath, "Plugins", "PelteTorSettings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var server = new PelteTorService.StandInServer("translator", "secret", new[] { "sys-1", "General en-de", "en", "de" }))
            {
                try
                {
                    File.WriteAllText(file, Settings(server.Url, "secret"));
                    var run = new MTPluginRun { PluginId = "PelteTor", Segments = new[] { "Hello", "Good bye" } }.Run();
                    Assert.Empty(run.Errors);
                    Assert.Equal(new[] { "[de] Hello", "[de] Good bye" }, run.Translations);

                    File.WriteAllText(file, Settings(server.Url, "secrte"));
                    run = new MTPluginRun { PluginId = "PelteTor", Segments = new[] { "Hello", "Good bye" } }.Run();
                    Assert.Equal(new string[2], run.Translations);
                    Assert.Equal(2, run.Errors.Length);
                    Assert.All(run.Errors, e => Assert.Contains("Invalid user name or password", e));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        static string Settings(string url, string password) => "<PelteTorSettings><Login>translator</Login><Password>" + password +
            "</Password><Profile>en-de</Profile><SMTSystemID>sys-1</SMTSystemID><ServiceUrl>" + url + "</ServiceUrl></PelteTorSettings>";
    }
}
