/*
 * Pairs a source file path with the BackupItemId it belongs to and the archive entry that
 * describes it. All three are required, and the constructor throws ArgumentNullException if any is
 * null.
 */
using System;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.Backup.ArchiveLib.Models;

namespace RentaZo.ClientBackup.Logic.Backup.Collectors
{
    public class ArchivableItem
    {
        public string SourcePath { get; }
        public BackupItemId BackupItem { get; }

        public Archive Archive { get; }

        public ArchivableItem(string sourcePath, BackupItemId backupItem, Archive archive)
        {
            SourcePath = sourcePath ?? throw new ArgumentNullException(nameof(sourcePath));
            BackupItem = backupItem ?? throw new ArgumentNullException(nameof(backupItem));
            Archive = archive ?? throw new ArgumentNullException(nameof(archive));
        }
    }
}
