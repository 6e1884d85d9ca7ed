/*
 * Picks the term bases to back up, archives each one's directory under "Term bases" and appends
 * its info with its last-modified time to BackupInfo.TermBases. The class overrides the Collector
 * hooks for selection, files, metadata, backup item IDs and missing-item checks, and gets its data
 * from ITermBaseRegistry.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class TermBaseCollector : Collector<TBGlobalInfo>
    {
        public const string TermBasesDestinationFolderName = "Term bases";

        private readonly ITermBaseRegistry termBaseRegistry;

        public TermBaseCollector(BackupInfo backupInfo,
            BackupSettings backupSettings,
            ITermBaseRegistry termBaseRegistry) : base(backupInfo, backupSettings)
        {
            this.termBaseRegistry = termBaseRegistry ?? throw new ArgumentNullException(nameof(termBaseRegistry));
        }

        public override string DestinationFolderName => TermBasesDestinationFolderName;

        protected override void CollectFiles(TBGlobalInfo termBase)
        {
            // Archives the term base directory at Path.Combine("Term bases", name), tagged with
            // its Guid-and-name ID; a term base named Legal goes under Term bases then Legal.
            AddDirectoryArchive(termBase.Directory, Path.Combine(DestinationFolderName, termBase.Name), CreateBackupItemId(termBase));
        }

        protected override void CollectMetaData(TBGlobalInfo termBase)
        {
            // Created by the first term base collected, so later ones append to the same list.
            if (BackupInfo.TermBases == null)
                BackupInfo.TermBases = new List<ExtendedResourceInfo<TBGlobalInfo>>();

            // LastModified is stored beside the full info, so each entry records the time the term
            // base last changed as of collection.
            BackupInfo.TermBases.Add(new ExtendedResourceInfo<TBGlobalInfo>() { LastModified = termBase.LastModified, ResourceInfo = termBase });
        }

        protected override IEnumerable<TBGlobalInfo> GetItems()
        {
            // All backupable term bases when BackupAllTermBases is set; otherwise only those whose
            // BackupItemId is in SelectedTermBases, and none if that set is null.
            return termBaseRegistry.GetAllBackupableTermBases().Where(tb => backupSettings.BackupAllTermBases || (backupSettings.SelectedTermBases?.Contains(CreateBackupItemId(tb)) ?? false));
        }

        protected override BackupItemId CreateBackupItemId(TBGlobalInfo item) => new BackupItemId(item.Guid, item.Name);

        /// <summary>
        /// Null stands for all term bases selected; the second set holds the IDs of the term bases
        /// backupable now.
        /// </summary>
        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
            => GetDeletedItems(settings.BackupAllTermBases ? null : settings.SelectedTermBases, termBaseRegistry.GetAllBackupableTermBases().Select(CreateBackupItemId).ToHashSet());

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(Schedule.ScheduledBackupConfig schedule) => schedule.SelectedTermBases;

        protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedTBs";
    }
}
