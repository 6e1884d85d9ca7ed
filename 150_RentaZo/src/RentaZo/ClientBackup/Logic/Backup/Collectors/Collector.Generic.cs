/*
 * Runs the shared collection loop for one kind of backup item. Each item the subclass yields has
 * its files registered as archives and its metadata added to the backup info, and a failure on one
 * item becomes a warning instead of ending the run. Afterwards, items selected in the settings but
 * no longer present are logged, merged into one warning, and pruned from the stored schedule on
 * scheduled runs.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.Common;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public abstract class Collector<TItem> : Collector
    {
        protected Collector(BackupInfo backupInfo, BackupSettings backupSettings) : base(backupInfo, backupSettings)
        {
        }

        protected abstract IEnumerable<TItem> GetItems();
        protected abstract void CollectFiles(TItem item);
        protected abstract void CollectMetaData(TItem item);
        protected abstract BackupItemId CreateBackupItemId(TItem item);
        protected abstract HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings);
        protected abstract HashSet<BackupItemId> GetSelectedItemsFromSchedule(ScheduledBackupConfig schedule);
        protected abstract string MissingItemsHeaderKey { get; }

        public override CollectorResult Collect()
        {
            long totalSize = 0;
            var warnings = new List<JobWarning>();

            // A null item sequence is treated as empty.
            foreach (var item in GetItems() ?? Array.Empty<TItem>())
            {
                try
                {
                    // Snapshot of the archive map before this item, so archives added by a
                    // CollectFiles call that fails partway can be rolled back and the failed item
                    // leaves none behind.
                    var previousArchives = new Dictionary<string, ArchivableItem>(archives);
                    // Reset so only this item's file sizes are added to totalSize, and only after
                    // CollectFiles has succeeded.
                    currentItemSize = 0;
                    try
                    {
                        CollectFiles(item);
                    }
                    catch
                    {
                        // The map is a readonly field, so it is restored in place rather than
                        // replaced.
                        archives.Clear();
                        foreach (var archive in previousArchives)
                        {
                            archives.Add(archive.Key, archive.Value);
                        }
                        throw;
                    }
                    totalSize += currentItemSize;

                    // Metadata runs after the size is counted; if it throws, the item's archives
                    // and size stay in the result while a warning is still added.
                    CollectMetaData(item);
                }
                catch (Exception ex)
                {
                    // Log and handle the exception
                    var itemId = CreateBackupItemId(item);
                    Log.WriteWarning($"Failed to collect item '{itemId.Name ?? string.Empty}'.", ex);
                    warnings.Add(JobWarning.FromException(itemId, ex));
                }
            }

            var missingItems = GetDeletedItemsFromSettings(backupSettings);
            foreach (var missingItem in missingItems)
            {
                Log.WriteWarning($"Could not find item '{missingItem.Name}'.", GetType().Name);
            }

            if (missingItems.Any())
            {
                warnings.Add(CreateWarningForMissingItems(missingItems));
            }

            if (missingItems.Any() && backupSettings.IsScheduledBackup)
            {
                // The stored schedule's own selected set is pruned in place and saved, so later
                // scheduled runs stop asking for the missing items.
                var store = new ScheduledBackupConfigStore();
                var schedule = store.Get(backupSettings.ScheduledBackupId.Value);
                (GetSelectedItemsFromSchedule(schedule) ?? new HashSet<BackupItemId>()).RemoveWhere(i => missingItems.Contains(i));
                store.EditOrAdd(schedule, false);
            }

            return new CollectorResult(totalSize, archives.Values.ToList(), warnings);
        }

        protected HashSet<BackupItemId> GetDeletedItems(HashSet<BackupItemId> itemsFromSettings, HashSet<BackupItemId> existingItems)
        {
            // Null or empty settings mean no explicit selection and give no missing items;
            // otherwise settings {A, B} with existing {A} give {B}, by BackupItemId equality.
            return itemsFromSettings is null || itemsFromSettings.Count == 0
                ? new HashSet<BackupItemId>()
                : itemsFromSettings.Where(i => !existingItems.Contains(i)).ToHashSet();
        }

        private JobWarning CreateWarningForMissingItems(HashSet<BackupItemId> missingItems)
        {
            // The header text comes from the resource key, then each missing name follows on its
            // own line as "- Name".
            var missingItemNames = new StringBuilder(RentaZoResourceManager.Instance.GetString(MissingItemsHeaderKey));
            foreach (var item in missingItems)
            {
                missingItemNames.AppendLine();
                missingItemNames.Append("- " + item.Name);
            }

            return JobWarning.FromMessage(missingItemNames.ToString());
        }
    }
}
