/*
 * Backs up RentaZo option files as a group. When the settings' option flag is set, every option
 * from the registry is archived under RentaZo options/<option type name> and appended to the
 * backup info. There is no per-option selection, so no option is ever reported missing and the
 * schedule is never pruned.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class RentaZoOptionCollector : Collector<RentaZoOption>
    {
        public const string RentaZoOptionsDestinationFolderName = @"RentaZo options";

        private readonly IRentaZoOptionRegistry rentaZoOptionRegistry;

        public RentaZoOptionCollector(BackupInfo backupInfo, BackupSettings backupSettings, IRentaZoOptionRegistry rentaZoOptionRegistry)
            : base(backupInfo, backupSettings)
        {
            this.rentaZoOptionRegistry = rentaZoOptionRegistry ?? throw new ArgumentNullException(nameof(rentaZoOptionRegistry));
        }

        public override string DestinationFolderName => RentaZoOptionsDestinationFolderName;

        protected override void CollectFiles(RentaZoOption option)
        {
            AddFileArchive(
                option.FilePath,
                Path.Combine(DestinationFolderName, Enum.GetName(typeof(RentaZoOptionType), option.OptionType)),
                CreateBackupItemId(option));
        }

        protected override void CollectMetaData(RentaZoOption option)
        {
            if (BackupInfo.RentaZoOptions == null)
            {
                BackupInfo.RentaZoOptions = new List<RentaZoOption>();
            }

            BackupInfo.RentaZoOptions.Add(option);
        }

        protected override IEnumerable<RentaZoOption> GetItems()
        {
            return backupSettings.BackUpRentaZoOptions
                ? rentaZoOptionRegistry.GetAllRentaZoOptions()
                : Array.Empty<RentaZoOption>();
        }

        protected override BackupItemId CreateBackupItemId(RentaZoOption item)
        {
            // The id uses Guid.Empty with the file name; Collect needs it here only for failure
            // warnings.
            return new BackupItemId(Guid.Empty, item.FileName);
        }

        protected override HashSet<BackupItemId> GetDeletedItemsFromSettings(BackupSettings settings)
        {
            // Always empty, which keeps Collect from reading MissingItemsHeaderKey.
            return new HashSet<BackupItemId>();
        }

        protected override HashSet<BackupItemId> GetSelectedItemsFromSchedule(ScheduledBackupConfig schedule)
        {
            return new HashSet<BackupItemId>();
        }

        protected override string MissingItemsHeaderKey
        {
            // Reached only if missing items were reported, which GetDeletedItemsFromSettings rules
            // out.
            get => throw new InvalidOperationException("RentaZo options should not have missing items.");
        }
    }
}
