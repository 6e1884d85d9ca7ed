using System;

namespace RentaZo.ClientBackup.Logic.Models
{
    using ProtoBuf;

    /// <summary>
    /// Represents the restartable wizard.
    /// </summary>
    [ProtoContract]
    public class BackupWizardEventDto
    {
        /// <summary>
        /// The event type that represents the running state of the wizard.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public BackupWizardEventTypesDto EventType { get; set; }

        /// <summary>
        /// The projects to backup.
        /// </summary>
        [ProtoMember(2)]
        public Guid[] Projects { get; set; }

        /// <summary>
        /// The initial backup package path. If null, the automatically generated path will be used for a backup or restore.
        /// </summary>
        [ProtoMember(3)]
        public string InitialBackupPackagePath { get; set; }
    }
}
