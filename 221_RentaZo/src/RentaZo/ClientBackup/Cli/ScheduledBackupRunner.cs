/*
 * Runs one scheduled backup, identified by its config id, from start to finish. It loads the
 * stored schedule config and copies its selections into backup settings. The output file path is
 * made unique from the destination folder, the config name and the current time. A backup job is
 * then built from fresh registries, a history store and a telemetry logger taken from the
 * dependency container, and executed. A successful run prunes old packages, while a failed run
 * sends a failure notification. Next run times are recalculated in either case.
 */
using System;

using Bridarix.Utils;

using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;
using System.Threading;

namespace RentaZo.ClientBackup.Cli
{
    internal class ScheduledBackupRunner
    {
        internal static void StartBackup(Guid configId)
        {
            ScheduledBackupConfigStore scheduledBackupConfigStore = new ScheduledBackupConfigStore();
            var config = scheduledBackupConfigStore.Get(configId);
            Log.WriteInfo($"Starting backup: {config.Name} ...");

            // Each "BackupAll" flag is copied together with its matching selection list, so the
            // job gets the same choice the schedule stored for every resource kind.
            BackupSettings job = new BackupSettings(BackupWizardAppHelper.GetUniqueBackupFilePath(config.DestinationFolder, config.Name, DateTime.Now))
            {
                BackUpRentaZoOptions = config.BackUpRentaZoOptions,

                BackupAllCorpora = config.BackupAllCorpora,
                SelectedCorpora = config.SelectedCorpora,

                BackupAllLightResources = config.BackupAllLightResources,
                SelectedLightResources = config.SelectedLightResources,

                BackupAllMuses = config.BackupAllMuses,
                SelectedMuses = config.SelectedMuses,

                BackupAllProjects = config.BackupAllProjects,
                SelectedProjects = config.SelectedProjects,

                BackupAllTermBases = config.BackupAllTermBases,
                SelectedTermBases = config.SelectedTermBases,

                BackupAllTranslationMemories = config.BackupAllTranslationMemories,
                SelectedTranslationMemories = config.SelectedTranslationMemories,

                ScheduledBackupId = configId
            };
            // Kept in a local because the same instance is given to the job and later used for
            // pruning.
            HistoryStore historyStore = new HistoryStore();
            BackupJob backupJob = new BackupJob(job, new ActivationHandler(),  new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(), new CorpusRegistry(), new LightResourceRegistry(), new MuseRegistry(), new RentaZoOptionRegistry(), historyStore, RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>());
            // The token's source is never cancelled, so nothing here stops the job early.
            JobResult result = backupJob.Execute(new CancellationTokenSource().Token);
            
            if (!result.HasError)
            {
                if (!result.HasWarnings)
                {
                    Log.WriteInfo("Backup job finished successully.");
                }
                else
                {
                    Log.WriteInfo("Backup job finished successully with some warnings.");
                }

                // Reached only when the result has no error, so a failed run never deletes older
                // packages.
                historyStore.DeleteOldPackages(config.Id, config.NumberOfBackupsToKeep);
            }
            else
            {
                NotificationManager.SendBackupFailedNotification();
            }
            // Sits outside both branches, so the schedule moves forward even after a failed
            // backup.
            RunTimePlanner.CalculateScheduleNextRunTimes();
        }
    }//class ScheduledBackupRunner
}
