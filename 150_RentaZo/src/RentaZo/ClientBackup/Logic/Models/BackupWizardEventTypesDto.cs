/*
 * Backup wizard event kinds for protobuf serialization; each is sent as its integer value, so
 * reordering members changes what stored values mean.
 */
using ProtoBuf;

namespace RentaZo.ClientBackup.Logic.Models
{
    [ProtoContract]
    public enum BackupWizardEventTypesDto
    {
        [ProtoEnum]
        Restore,
        [ProtoEnum]
        Backup,
        [ProtoEnum]
        RestorePackage,
        [ProtoEnum]
        OpenLogsPage
    }
}
