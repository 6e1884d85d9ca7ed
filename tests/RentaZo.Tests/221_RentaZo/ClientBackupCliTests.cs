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

        // "manager", as the scheduler starts it at logon, on the README's sample (221_RentaZo/Samples/ScheduledBackup as
        // the user's data): the sample's planned run time has passed, so History.xml records that run as missed.
        [Fact]
        public void Manager_records_the_sample_schedules_missed_run()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string sample = Path.GetFullPath(Path.Combine(System.Linq.Enumerable.Single(System.Reflection.CustomAttributeExtensions.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>(
                typeof(ClientBackupCliTests).Assembly), a => a.Key == "ProgramFolder").Value, "..", "..", "..", "221_RentaZo", "Samples", "ScheduledBackup"));
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(dir, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.ClientBackup.Cli.exe") + " manager") { UseShellExecute = false };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = dir;
            var proc = Process.Start(psi);
            Assert.True(proc.WaitForExit(120000));

            Assert.Equal(0, proc.ExitCode);
            Assert.Contains("3f0c2a51-6d2e-4b8e-9a47-0c5b7e2d1a93", File.ReadAllText(Path.Combine(dir, "rentaZo", "BackupWizard", "History.xml")));
        }
    }
}
