using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace RentaZo.Tests
{
    // The backup job: the client's subsystems set up as the backup programs do (ClientBackupAppInitializer), a backup of the
    // rentaZo options taken into a package as ScheduledBackupRunner builds it, and the package restored as the wizard's
    // restore page runs it, with the user's choice between the backup's copy and rentaZo's. Each test runs in a new
    // application domain, as a new start of the program: the client's subsystems are set up once per process.
    public class BackupRestoreTests
    {
        private static string dir;
        private static string option;
        private static HistoryStore history;

        private static void start(Action test)
        {
            ClientBackupAppInitializer.InitializeApp();
            // The shared resource folder the client's ResFx makes on Windows (147's ClientResourceManager joins it with '\\').
            Directory.CreateDirectory(Path.Combine(PathHelper.ProgramDataDir, "Resources"));
            dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            option = Path.Combine(PathHelper.UserDataDir, "RegexLibrary.xml");
            var saved = File.Exists(option) ? File.ReadAllText(option) : null;
            File.WriteAllText(option, "<RegexLibrary>backed up</RegexLibrary>");
            history = new HistoryStore();
            try
            {
                test();
            }
            finally
            {
                if (saved == null) File.Delete(option); else File.WriteAllText(option, saved);
            }
        }

        private static IRentazoTelemetryLogger telemetry => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        private static JobResult backup(string file) =>
            new BackupJob(new BackupSettings(file) { BackUpRentaZoOptions = true, ScheduledBackupId = Guid.NewGuid() },
                new ActivationHandler(), new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(), new CorpusRegistry(),
                new LightResourceRegistry(), new MuseRegistry(), new RentaZoOptionRegistry(), history, telemetry)
                .Execute(new CancellationTokenSource().Token);

        private static JobResult restore(string file, ConflictResolution options) =>
            new RestoreJob(new RestoreSettings
                {
                    BackupFilePath = file,
                    BackupInfo = new BackupInfoExtractor(file).Extract(),
                    ResolvedConflicts = new Dictionary<Guid, ConflictResolution> { [RentaZoOption.BuiltInGuid] = options }
                },
                new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(), new CorpusRegistry(), new MuseRegistry(),
                new LightResourceRegistry(), history, telemetry)
                .Execute(CancellationToken.None);

        [Fact]
        public void A_backup_of_the_options_is_taken_and_restored() => ProgramStart.InNewProgram(() => start(() =>
        {
            var file = BackupWizardAppHelper.GetUniqueBackupFilePath(dir, "Daily", DateTime.Now);
            var result = backup(file);
            Assert.False(result.HasError, result.ErrorException?.ToString());
            Assert.Contains(new BackupInfoExtractor(file).Extract().RentaZoOptions, o => o.FileName == "RegexLibrary.xml");

            File.WriteAllText(option, "<RegexLibrary>changed</RegexLibrary>");
            result = restore(file, ConflictResolution.Backup);
            Assert.False(result.HasError, result.ErrorException?.ToString());
            Assert.Equal("<RegexLibrary>backed up</RegexLibrary>", File.ReadAllText(option));
            Assert.Equal(new[] { JobType.ScheduledBackup, JobType.Restore }, history.History.Where(h => h.FilePath == file).Select(h => h.JobType).ToArray());
        }));

        [Fact]
        public void Keeping_rentaZos_options_restores_none_of_them() => ProgramStart.InNewProgram(() => start(() =>
        {
            var file = Path.Combine(dir, "Daily.mqbk");
            var result = backup(file);
            Assert.False(result.HasError, result.ErrorException?.ToString());
            File.WriteAllText(option, "<RegexLibrary>changed</RegexLibrary>");

            result = restore(file, ConflictResolution.RentaZo);
            Assert.False(result.HasError, result.ErrorException?.ToString());
            Assert.Equal("<RegexLibrary>changed</RegexLibrary>", File.ReadAllText(option));
        }));

        [Fact]
        public void A_backup_does_not_start_while_another_backup_or_restore_runs() => ProgramStart.InNewProgram(() => start(() =>
        {
            var file = Path.Combine(dir, "Daily.mqbk");
            using (var taken = new ManualResetEventSlim())
            using (var done = new ManualResetEventSlim())
            {
                // The other run holds the lock on its own thread, as a second process would.
                var other = new Thread(() =>
                {
                    using (NamedSystemLock.AcquireLock(AppMutexNames.RentaZoBackupRestoreIsInProgress, "held"))
                    {
                        taken.Set();
                        done.Wait();
                    }
                });
                other.Start();
                taken.Wait();
                var result = backup(file);
                done.Set();
                other.Join();

                Assert.IsType<ExclusionException>(result.ErrorException);
                Assert.False(File.Exists(file));
                Assert.NotNull(history.History.Single(h => h.FilePath == file).Error);
            }
        }));

        // A backup with nothing chosen collects no bytes: the progress it reports while it packs its content list is
        // complete, not a division by zero.
        [Fact]
        public void A_backup_of_nothing_reports_complete_progress() => ProgramStart.InNewProgram(() => start(() =>
        {
            var job = new BackupJob(new BackupSettings(Path.Combine(dir, "Daily.mqbk")) { ScheduledBackupId = Guid.NewGuid() },
                new ActivationHandler(), new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(), new CorpusRegistry(),
                new LightResourceRegistry(), new MuseRegistry(), new RentaZoOptionRegistry(), history, telemetry);
            var progress = new List<double>();
            job.ProgressChanged += progress.Add;
            var result = job.Execute(new CancellationTokenSource().Token);
            Assert.False(result.HasError, result.ErrorException?.ToString());
            Assert.NotEmpty(progress);
            Assert.All(progress, p => Assert.Equal(100d, p));
        }));
    }
}
