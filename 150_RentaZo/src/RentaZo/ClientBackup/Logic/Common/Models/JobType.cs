/*
 * Kinds of job: manual backup, scheduled backup or restore.
 */
namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public enum JobType
    {
        Backup,
        ScheduledBackup,
        Restore
    }
}
