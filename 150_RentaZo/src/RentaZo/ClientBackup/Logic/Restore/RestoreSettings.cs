namespace RentaZo.ClientBackup.Logic.Restore
{
    using System;
    using System.Collections.Generic;

    using global::RentaZo.ClientBackup.Logic.Common.Models;

    /// <summary>
    /// The settings of a restore.
    /// </summary>
    public class RestoreSettings
    {
        /// <summary>
        /// Gets or sets the full file path of the restorable backup package.
        /// </summary>
        public string BackupFilePath { get; set; }

        /// <summary>
        /// Gets or sets the information about the backup.
        /// </summary>
        public BackupInfo BackupInfo { get; set; }

        /// <summary>
        /// Gets or sets the resolved conflicts during the backup.
        /// </summary>
        public Dictionary<Guid, ConflictResolution> ResolvedConflicts { get; set; }
    }
}
