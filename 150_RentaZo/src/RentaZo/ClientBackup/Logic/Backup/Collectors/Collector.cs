/*
 * Holds the state a collector fills while it runs: a map of archives keyed by source path and a
 * running byte count for the current item. Both Add methods check that the source exists, skip
 * paths already in the map, record the archive with its destination folder and owning item, and
 * add its size to the counter, which the generic Collect resets per item.
 */
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.ClientBackup.Logic.Common.Models;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public abstract class Collector : ICollector
    {
        protected readonly BackupSettings backupSettings;
        /// <summary>
        /// Keyed by source path with the default ordinal comparer, so paths differing only in case
        /// count as separate entries.
        /// </summary>
        protected readonly Dictionary<string, ArchivableItem> archives = new Dictionary<string, ArchivableItem>();

        protected Collector(BackupInfo backupInfo, BackupSettings backupSettings)
        {
            BackupInfo = backupInfo ?? throw new ArgumentNullException(nameof(backupInfo));
            this.backupSettings = backupSettings ?? throw new ArgumentNullException(nameof(backupSettings));
        }

        /// <summary>
        /// Bytes added for the item being collected; the generic Collect sets it to zero before
        /// each item.
        /// </summary>
        protected long currentItemSize;

        public BackupInfo BackupInfo { get; }
        public abstract string DestinationFolderName { get; }
        public abstract CollectorResult Collect();

        protected void AddDirectoryArchive(string sourceFolderPath, string destinationFolderPath, BackupItemId backupItem)
        {
            if (sourceFolderPath is null)
            {
                throw new ArgumentNullException(nameof(sourceFolderPath));
            }

            if (!Directory.Exists(sourceFolderPath))
            {
                throw new IOException($"The folder to be archived does not exist: '{sourceFolderPath}'.");
            }

            // A path already collected is logged and skipped, so its size is not counted twice.
            if (archives.ContainsKey(sourceFolderPath))
            {
                Log.WriteInfo($"The folder to be archived was already collected: '{sourceFolderPath}'.");
                return;
            }

            archives.Add(sourceFolderPath, new ArchivableItem(
                sourceFolderPath,
                backupItem,
                new Archive
                {
                    Source = sourceFolderPath,
                    Destination = destinationFolderPath
                }));

            // Sums every file in all subfolders; the entry is added before this, so if enumeration
            // throws, the map still holds it until the caller rolls it back.
            currentItemSize += new DirectoryInfo(sourceFolderPath).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        protected void AddFileArchive(string sourceFilePath, string destinationFolderPath, BackupItemId backupItem)
        {
            if (sourceFilePath is null)
            {
                throw new ArgumentNullException(nameof(sourceFilePath));
            }

            if (!File.Exists(sourceFilePath))
            {
                throw new IOException($"The file to be archived does not exist: '{sourceFilePath}'.");
            }

            if (archives.ContainsKey(sourceFilePath))
            {
                Log.WriteInfo($"The file to be archived was already collected: '{sourceFilePath}'.");
                return;
            }

            archives.Add(sourceFilePath, new ArchivableItem(
                sourceFilePath,
                backupItem,
                new Archive
                {
                    Source = sourceFilePath,
                    Destination = destinationFolderPath
                }));

            currentItemSize += new FileInfo(sourceFilePath).Length;
        }
    }
}
