/*
 * Backs up corpora taken from the corpus registry. Each corpus directory is archived under
 * Corpora/<corpus name>, and its info with its last-modified time is appended to the backup info's
 * corpus list. Selection follows the settings' back-up-all flag or the selected corpora set, and
 * missing selected corpora are found by comparing that set with the registry.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ReferenceDocuments.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class CorpusCollector : Collector<CorpusInfo>
    {
        public const string CorporaDestinationFolderName = @"Corpora";

        private readonly ICorpusRegistry corpusRegistry;

        public CorpusCollector(BackupInfo backupInfo, BackupSettings backupSettings, ICorpusRegistry corpusRegistry)
            : base(backupInfo, backupSettings)
        {
            this.corpusRegistry = corpusRegistry ?? throw new ArgumentNullException(nameof(corpusRegistry));
        }

        public override string DestinationFolderName => CorporaDestinationFolderName;

        protected override IEnumerable<CorpusInfo> GetItems()
        {
            // A corpus is taken when all are backed up or when SelectedCorpora contains an id
            // built from its Guid and an empty name; a null set selects nothing.
            return corpusRegistry.GetAllBackupableCorpusInfos().Where(c => backupSettings.BackupAllCorpora || (
                backupSettings.SelectedCorpora?.Contains(new BackupItemId(c.Guid, "")) ?? false
            ));
        }

        protected override void CollectFiles(CorpusInfo corpus)
        {
            AddDirectoryArchive(corpus.FullPath, Path.Combine(DestinationFolderName, corpus.Name), CreateBackupItemId(corpus));
        }

        protected override void CollectMetaData(CorpusInfo corpus)
        {
            if (BackupInfo.Corpora == null)
            {
                BackupInfo.Corpora = new List<ExtendedResourceInfo<CorpusInfo>>();
            }

            BackupInfo.Corpora.Add(new ExtendedResourceInfo<CorpusInfo>
            {
                LastModified = corpus.LastModified,
                ResourceInfo = corpus
            });
        }

        protected override BackupItemId CreateBackupItemId(CorpusInfo item)
        {
            return new BackupItemId(item.Guid, item.Name);
        }

        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
        {
            // With BackupAllCorpora set, null is passed, so no corpus is ever reported missing.
            return GetDeletedItems(
                settings.BackupAllCorpora ? null : settings.SelectedCorpora,
                corpusRegistry.GetAllBackupableCorpusInfos().Select(CreateBackupItemId).ToHashSet());
        }

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(ScheduledBackupConfig schedule)
        {
            // Returns the schedule's own set, so the caller's RemoveWhere changes the schedule it
            // then saves.
            return schedule.SelectedCorpora;
        }

        protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedCorpora";
    }
}
