using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Controls;
using Xunit;

namespace RentaZo.Tests
{
    // A scheduled backup as the wizard saves it (150's ScheduledBackupConfigStore registers its task) and as the scheduler
    // starts it: the backup command line with the schedule's id only (ScheduledBackupRunner). The user's data
    // (ApplicationData, XDG_CONFIG_HOME under Mono) lives in a temp folder, for the wizard's side and the program alike.
    public class ScheduledBackupRunTests
    {
        [Fact]
        public void A_saved_schedule_run_by_its_id_makes_the_backup_package()
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                ProgramStart.InNewProgram(run);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
            }
        }

        private static void run()
        {
            ProgramStart.Resources();
            Directory.CreateDirectory(Path.Combine(PathHelper.ProgramDataDir, "Resources"));
            // The wizard's schedule folder, made by the installed client.
            Directory.CreateDirectory(Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "ScheduledBackups"));
            File.WriteAllText(Path.Combine(PathHelper.UserDataDir, "RegexLibrary.xml"), "<RegexLibrary>scheduled</RegexLibrary>");
            var dest = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var config = new ScheduledBackupConfig
            {
                Id = Guid.NewGuid(), Name = "Nightly", DestinationFolder = dest, IsEnabled = true, CreatedOn = DateTime.Now,
                Recurrence = Recurrence.Daily, StartAtTime = new TimeSpan(2, 0, 0), NumberOfBackupsToKeep = 3, BackUpRentaZoOptions = true,
                SelectedProjects = new HashSet<BackupItemId>(), SelectedTranslationMemories = new HashSet<BackupItemId>(),
                SelectedTermBases = new HashSet<BackupItemId>(), SelectedCorpora = new HashSet<BackupItemId>(),
                SelectedLightResources = new HashSet<BackupItemId>(), SelectedMuses = new HashSet<BackupItemId>(),
            };
            new ScheduledBackupConfigStore().EditOrAdd(config);

            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RentaZo.ClientBackup.Cli.exe") + " " + config.Id)
                { UseShellExecute = false };
            var proc = Process.Start(psi);
            Assert.True(proc.WaitForExit(120000));
            Assert.Equal(0, proc.ExitCode);

            var file = Directory.GetFiles(dest, "Nightly - *.mqbk").Single();
            Assert.Contains(new BackupInfoExtractor(file).Extract().RentaZoOptions, o => o.FileName == "RegexLibrary.xml");
            var done = new HistoryStore().History.Single(h => h.Id == config.Id);
            Assert.Equal(file, done.FilePath);
            Assert.Null(done.Error);
        }
    }
}
