/*
 * Picks the translation memories to back up and archives each one's directory under "Translation
 * memories". For NGTM-engine memories it also archives the engine's data location under a separate
 * __NGTMs subfolder. Each collected memory is appended with its last-modified time to
 * BackupInfo.TranslationMemories. ITranslationMemoryRegistry supplies the memories and resolves
 * NGTM info by memory name.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.TranslationMemory.Common;
using static NGTM.Model.Commands.ListResult.ResultObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using X = RentaZo.TranslationMemory.Common;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class TranslationMemoryCollector : Collector<TMGlobalInfo>
    {
        public const string TranslationMemoriesDestinationFolderName = "Translation memories";
        /// <summary>
        /// Subfolder of the translation memory folder that holds the extra NGTM archives.
        /// </summary>
        public const string NGTMsFolderName = "__NGTMs";

        private readonly ITranslationMemoryRegistry translationMemoryRegistry;

        public TranslationMemoryCollector(BackupInfo backupInfo,
            BackupSettings backupSettings,
            ITranslationMemoryRegistry translationMemoryRegistry) : base(backupInfo, backupSettings)
        {
            this.translationMemoryRegistry = translationMemoryRegistry ?? throw new ArgumentNullException(nameof(translationMemoryRegistry));
        }

        public override string DestinationFolderName => TranslationMemoriesDestinationFolderName;

        protected override void CollectFiles(TMGlobalInfo translationMemory)
        {
            // Both archives of one memory are tagged with this same ID.
            var backupItemId = CreateBackupItemId(translationMemory);

            AddDirectoryArchive(translationMemory.Directory, Path.Combine(DestinationFolderName, translationMemory.Name), backupItemId);

            // Only NGTM memories get a second archive; a memory named Legal yields
            // Path.Combine("Translation memories", "Legal") and Path.Combine("Translation
            // memories", "__NGTMs", "Legal").
            if (translationMemory.TMEngineType == X.TMEngineType.NGTM)
            { 
                // Looked up by memory name, not by Guid.
                var ngtmInfo = translationMemoryRegistry.GetNGTMInfo(translationMemory.Name);

                // A missing NGTM record throws, after the directory archive above has already been
                // added.
                if(ngtmInfo == null)
                    throw new Exception("NGTM info should not be empty.");

                AddDirectoryArchive(ngtmInfo.Location, Path.Combine(DestinationFolderName, NGTMsFolderName, translationMemory.Name), backupItemId);
            }
        }

        protected override void CollectMetaData(TMGlobalInfo translationMemory)
        {
            // Created by the first memory collected, so later ones append to the same list.
            if (BackupInfo.TranslationMemories == null)
                BackupInfo.TranslationMemories = new List<ExtendedResourceInfo<TMGlobalInfo>>();

            BackupInfo.TranslationMemories.Add(new ExtendedResourceInfo<TMGlobalInfo>() { LastModified = translationMemory.LastModified, ResourceInfo = translationMemory });
        }

        protected override IEnumerable<TMGlobalInfo> GetItems()
        {
            // Builds the same Guid-and-name ID as CreateBackupItemId; unless all are chosen, a
            // null SelectedTranslationMemories selects nothing.
            return translationMemoryRegistry.GetAllBackupableTranslationMemories()
                .Where(tm => backupSettings.BackupAllTranslationMemories || (backupSettings.SelectedTranslationMemories?.Contains(new BackupItemId(tm.Guid, tm.Name)) ?? false));
        }

        protected override BackupItemId CreateBackupItemId(TMGlobalInfo item) => new BackupItemId(item.Guid, item.Name);

        /// <summary>
        /// Null means all memories are selected; the selection is compared with the IDs of the
        /// memories backupable now.
        /// </summary>
        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings) =>
            GetDeletedItems(settings.BackupAllTranslationMemories ? null : settings.SelectedTranslationMemories, translationMemoryRegistry.GetAllBackupableTranslationMemories().Select(CreateBackupItemId).ToHashSet());

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(Schedule.ScheduledBackupConfig schedule) => schedule.SelectedTranslationMemories;

        protected override string MissingItemsHeaderKey => "BackupWizard.LogDetailsView.Warnings.DeletedTMs";
    }
}
