/*
 * Carries the summed estimated source size, in bytes, to ArchiveStarted handlers.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveStartedEventArgs : EventArgs
    {
        public long TotalEstimatedUnarchivedSize { get; set; }
    }
}
