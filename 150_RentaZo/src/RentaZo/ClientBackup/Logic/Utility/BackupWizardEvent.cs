/*
 * Carries one wizard event type, the project ids it concerns and a backup package path between
 * processes.
 */
using System;

namespace RentaZo.ClientBackup.Logic.Utility;

[Serializable]
public class BackupWizardEvent
{
    public BackupWizardEventTypes EventType { get; set; }
    public Guid[] Projects { get; set; }
    public string InitialBackupPackagePath { get; set; }
}
