/*
 * Backup wizard event kinds, marked serializable for .NET serialization.
 */
using System;

namespace RentaZo.ClientBackup.Logic.Utility
{
    [Serializable]
    public enum BackupWizardEventTypes
    {
        Restore,
        Backup,
        RestorePackage,
        OpenLogsPage
    }
}
