using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace RentaZo.Tests
{
    // The backup command line as the scheduler starts it: its only arguments are a schedule's id, "manager" or "--install";
    // anything else is logged as wrong and the program closes. Its log (ApplicationData, XDG_CONFIG_HOME under Mono) lives in a temp folder.
    public class ClientBackupCliTests
    {
        [Fact]
        public void A_wrong_argument_is_logged_and_the_program_closes()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.ClientBackup.Cli.exe") + " backup-now") { UseShellExecute = false };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = dir;
            var proc = Process.Start(psi);
            proc.WaitForExit();

            Assert.Equal(0, proc.ExitCode);
            var log = string.Join("\n", Directory.GetFiles(Path.Combine(dir, "rentaZo", "Log"), "rentaZoBackupScheduler_*.log").Select(File.ReadAllText));
            Assert.Contains("Invalid commandline parameters: backup-now", log);
            Assert.Contains("Closing...", log);
        }
    }
}
