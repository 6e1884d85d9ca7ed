using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Settings;
using Xunit;

namespace RentaZo.Tests
{
    // The wizard's main view model as the wizard starts it: its schedule and log pages show what other processes stored
    // since it started (a schedule saved by another wizard, a run the backup command line recorded), since opening a page
    // reloads the stores. Its own start in an application domain; the user's data (XDG_CONFIG_HOME) in a temp folder.
    public class MainViewModelTests
    {
        [Fact]
        public void The_schedule_and_log_pages_show_what_was_stored_since_the_start()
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
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var asm = typeof(SettingsStore).Assembly;
            Directory.CreateDirectory(Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "ScheduledBackups")); // made by the installed client
            asm.GetType("RentaZo.ClientBackup.Wizard.Program").GetMethod("Initialize", any).Invoke(null, null);
            var mainType = asm.GetType("RentaZo.ClientBackup.Wizard.MainViewModel");
            var main = mainType.GetProperty("Instance", any).GetValue(null);
            object get(object o, string name) => o.GetType().GetProperty(name, any).GetValue(o);

            var id = Guid.NewGuid();
            new ScheduledBackupConfigStore().EditOrAdd(new ScheduledBackupConfig
            {
                Id = id, Name = "Weekly", DestinationFolder = Path.GetTempPath(), IsEnabled = true, Recurrence = Recurrence.Weekly,
                StartAtDayOfWeek = DayOfWeek.Friday, StartAtTime = new TimeSpan(18, 0, 0), BackUpRentaZoOptions = true,
                SelectedProjects = new HashSet<BackupItemId>(), SelectedTranslationMemories = new HashSet<BackupItemId>(),
                SelectedTermBases = new HashSet<BackupItemId>(), SelectedCorpora = new HashSet<BackupItemId>(),
                SelectedLightResources = new HashSet<BackupItemId>(), SelectedMuses = new HashSet<BackupItemId>(),
            });
            new HistoryStore().Add(new HistoryItem { Id = id, JobType = JobType.ScheduledBackup, FilePath = Path.Combine(Path.GetTempPath(), "Weekly - 2024-03-08.mqbk"),
                StartedAt = DateTime.Now, FinishedAt = DateTime.Now });

            mainType.GetMethod("NavigateToSchedule").Invoke(main, null);
            Assert.True((bool)get(main, "IsSchedulePageSelected"));
            var schedule = Assert.Single(((IEnumerable)get(get(main, "CurrentViewModel"), "Backups")).Cast<object>());
            Assert.Equal("Weekly", get(schedule, "Name"));
            Assert.Equal(DayOfWeek.Friday, get(schedule, "StartAtDayOfWeek"));

            ((GalaSoft.MvvmLight.Command.RelayCommand)get(main, "NavigateToLogsCommand")).Execute(null);
            Assert.False((bool)get(main, "IsSchedulePageSelected"));
            var log = Assert.Single(((IEnumerable)get(get(main, "CurrentViewModel"), "Items")).Cast<object>());
            Assert.Equal("Weekly - 2024-03-08.mqbk", get(log, "Name"));
        }
    }
}
