/*
 * Carries what a backup should contain and where to write it. Each resource category has a
 * back-up-all flag and a set of selected item ids, and one flag covers the rentaZo options. A
 * backup counts as scheduled exactly when ScheduledBackupId has a value.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using System;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Backup
{
    public class BackupSettings
    {
        public BackupSettings(string backupFilePath)
        {
            BackupFilePath = backupFilePath;
        }

        /// <summary>
        /// BackupFilePath stays null with this constructor, because the property is get-only and
        /// only the other constructor sets it.
        /// </summary>
        public BackupSettings()
        {
        }

        public Guid? ScheduledBackupId { get; set; }
        public bool IsScheduledBackup => ScheduledBackupId != null;
        public string BackupFilePath { get; }
        public bool BackupAllProjects { get; set; }
        public HashSet<BackupItemId> SelectedProjects { get; set; }
        public bool BackupAllTranslationMemories { get; set; }
        public HashSet<BackupItemId> SelectedTranslationMemories { get; set; }
        public bool BackupAllTermBases { get; set; }
        public HashSet<BackupItemId> SelectedTermBases { get; set; }
        public bool BackupAllCorpora { get; set; }
        public HashSet<BackupItemId> SelectedCorpora { get; set; }

        public bool BackupAllLightResources { get; set; }
        public HashSet<BackupItemId> SelectedLightResources { get; set; }

        public bool BackupAllMuses { get; set; }
        public HashSet<BackupItemId> SelectedMuses { get; set; }

        public bool BackUpRentaZoOptions { get; set; }
    }
}
