/*
 * Backs up muses from the muse registry. Each selected registry entry is wrapped in a new
 * MuseInfo, and its directory is archived under Muses/<muse name>. The MuseInfo is then appended
 * to the backup info's muse list with a time taken from the files in that directory.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class MuseCollector : Collector<MuseInfo>
    {
        public const string MusesDestinationFolderName = @"Muses";

        private readonly IMuseRegistry museRegistry;

        public MuseCollector(BackupInfo backupInfo, BackupSettings backupSettings, IMuseRegistry museRegistry)
            : base(backupInfo, backupSettings)
        {
            this.museRegistry = museRegistry ?? throw new ArgumentNullException(nameof(museRegistry));
        }

        public override string DestinationFolderName => MusesDestinationFolderName;

        protected override void CollectFiles(MuseInfo muse)
        {
            AddDirectoryArchive(muse.Directory, Path.Combine(DestinationFolderName, muse.Name), CreateBackupItemId(muse));
        }

        protected override void CollectMetaData(MuseInfo muse)
        {
            if (BackupInfo.Muses == null)
            {
                BackupInfo.Muses = new List<ExtendedResourceInfo<MuseInfo>>();
            }

            // The directory is enumerated again here. Min over nullable times gives null when it
            // holds no files, and an exception here keeps the archive CollectFiles already added.
            BackupInfo.Muses.Add(new ExtendedResourceInfo<MuseInfo>
            {
                LastModified = new DirectoryInfo(muse.Directory).EnumerateFiles("*", SearchOption.AllDirectories).Min(f => (DateTime?)f.LastWriteTimeUtc),
                ResourceInfo = muse
            });
        }

        protected override IEnumerable<MuseInfo> GetItems()
        {
            // Selection compares Guid-and-name ids against SelectedMuses; a null set selects
            // nothing.
            return museRegistry.GetAllBackupableMuses().Where(m => backupSettings.BackupAllMuses || (
                backupSettings.SelectedMuses?.Contains(new BackupItemId(m.Guid, m.Name)) ?? false
            )).Select(m => new MuseInfo(m));
        }

        protected override BackupItemId CreateBackupItemId(MuseInfo item)
        {
            return new BackupItemId(item.Guid, item.Name);
        }

        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
        {
            // Ids for existing muses are built with an empty name, while selection uses Guid and
            // name.
            return GetDeletedItems(
                settings.BackupAllMuses ? null : settings.SelectedMuses,
                museRegistry.GetAllBackupableMuses().Select(m => new BackupItemId(m.Guid, "")).ToHashSet());
        }

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(ScheduledBackupConfig schedule)
        {
            // The schedule's own set, pruned in place by Collect.
            return schedule.SelectedMuses;
        }

        protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedMuses";
    }
}
