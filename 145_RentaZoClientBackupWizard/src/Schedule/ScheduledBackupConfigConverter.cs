/*
 * Maps between the stored ScheduledBackupConfig and the editable ScheduledBackupItem shown in the
 * schedule UI. ToViewModel copies the schedule fields, derives KeepBackups and the last successful
 * run, and copies each selection set into a fresh BackupSettings. ToData maps back, encoding "keep
 * all" as -1 and dropping the selection sets whose backup-all flag is set. LastBackup and
 * IsExpanded exist only on the view-model side and are not written back.
 */
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Schedule;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    static class ScheduledBackupConfigConverter
    {
        public static ScheduledBackupItem ToViewModel(this ScheduledBackupConfig config,
            IHistoryStore historyStore)
        {
            // KeepBackups is true for any count of zero or more, so a stored -1 gives KeepBackups
            // false with -1 kept as the count. LastBackup is the latest FinishedAt among history
            // entries with this Id and no error. The cast to DateTime? makes FirstOrDefault return
            // null rather than DateTime.MinValue when there is none. IsExpanded is left false.
            return new ScheduledBackupItem
            {
                Id = config.Id,
                StartDayOfMonth = config.StartAtDayOfMonth,
                StartAtDayOfWeek = config.StartAtDayOfWeek,
                IsEnabled = config.IsEnabled,
                KeepBackups = config.NumberOfBackupsToKeep >= 0,
                NumberOfBackUpsToKeep = config.NumberOfBackupsToKeep,
                LastBackup = historyStore.History.Where(i =>
                        i.Id == config.Id && !i.HasError)
                        .Select(i => (DateTime?)i.FinishedAt)
                        .OrderByDescending(i => i)
                        .FirstOrDefault(),
                Name = config.Name,
                CreatedOn = config.CreatedOn,
                Path = config.DestinationFolder,
                Time = config.StartAtTime,
                RunsOn = config.Recurrence,
                ScheduleBackupSettings = new BackupSettings
                {
                    BackUpRentaZoOptions = config.BackUpRentaZoOptions,
                    BackupAllCorpora = config.BackupAllCorpora,
                    SelectedCorpora = CopyHashSet(config.SelectedCorpora),
                    BackupAllLightResources = config.BackupAllLightResources,
                    SelectedLightResources = CopyHashSet(config.SelectedLightResources),
                    BackupAllMuses = config.BackupAllMuses,
                    SelectedMuses = CopyHashSet(config.SelectedMuses),
                    BackupAllProjects = config.BackupAllProjects,
                    SelectedProjects = CopyHashSet(config.SelectedProjects),
                    BackupAllTermBases = config.BackupAllTermBases,
                    SelectedTermBases = CopyHashSet(config.SelectedTermBases),
                    BackupAllTranslationMemories = config.BackupAllTranslationMemories,
                    SelectedTranslationMemories = CopyHashSet(config.SelectedTranslationMemories)
                }
            };
        }

        private static HashSet<BackupItemId> CopyHashSet(HashSet<BackupItemId> hashSet)
        {
            // A null set, which ToData writes for backup-all kinds, comes back as an empty set, so
            // the view model's sets are never null. A non-null set is copied, so edits in the UI
            // do not change the config's set.
            if (hashSet != null)
            {
                return new HashSet<BackupItemId>(hashSet);
            }

            return new HashSet<BackupItemId>();
        }

        public static ScheduledBackupConfig ToData(this ScheduledBackupItem viewModel)
        {
            // Requires non-null ScheduleBackupSettings. With KeepBackups false and a count of 5
            // the stored value is -1, so that count is lost on a round trip. Selection sets are
            // null when their backup-all flag is true. Otherwise the view model's own set
            // instances are stored, not copies, so later edits to the view model reach this
            // config.
            return new ScheduledBackupConfig
            {
                Id = viewModel.Id,
                IsEnabled = viewModel.IsEnabled,
                Name = viewModel.Name,
                CreatedOn = viewModel.CreatedOn,
                BackUpRentaZoOptions = viewModel.ScheduleBackupSettings.BackUpRentaZoOptions,
                DestinationFolder = viewModel.Path,
                NumberOfBackupsToKeep = viewModel.KeepBackups ? viewModel.NumberOfBackUpsToKeep : -1,
                Recurrence = viewModel.RunsOn,
                StartAtTime = viewModel.Time,
                StartAtDayOfWeek = viewModel.StartAtDayOfWeek,
                StartAtDayOfMonth = viewModel.StartDayOfMonth,
                BackupAllCorpora = viewModel.ScheduleBackupSettings.BackupAllCorpora,
                SelectedCorpora = viewModel.ScheduleBackupSettings.BackupAllCorpora
                    ? null
                    : viewModel.ScheduleBackupSettings.SelectedCorpora,
                BackupAllLightResources = viewModel.ScheduleBackupSettings.BackupAllLightResources,
                SelectedLightResources = viewModel.ScheduleBackupSettings.BackupAllLightResources
                    ? null
                    : viewModel.ScheduleBackupSettings.SelectedLightResources,
                BackupAllMuses = viewModel.ScheduleBackupSettings.BackupAllMuses,
                SelectedMuses = viewModel.ScheduleBackupSettings.BackupAllMuses ? null : viewModel.ScheduleBackupSettings.SelectedMuses,
                BackupAllProjects = viewModel.ScheduleBackupSettings.BackupAllProjects,
                SelectedProjects = viewModel.ScheduleBackupSettings.BackupAllProjects ? null : viewModel.ScheduleBackupSettings.SelectedProjects,
                BackupAllTermBases = viewModel.ScheduleBackupSettings.BackupAllTermBases,
                SelectedTermBases = viewModel.ScheduleBackupSettings.BackupAllTermBases ? null : viewModel.ScheduleBackupSettings.SelectedTermBases,
                BackupAllTranslationMemories = viewModel.ScheduleBackupSettings.BackupAllTranslationMemories,
                SelectedTranslationMemories = viewModel.ScheduleBackupSettings.BackupAllTranslationMemories ? null : viewModel.ScheduleBackupSettings.SelectedTranslationMemories,
            };
        }
    }
}
