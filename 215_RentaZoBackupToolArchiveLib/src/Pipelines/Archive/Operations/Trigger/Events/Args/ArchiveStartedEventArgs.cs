/*
 * Event data raised when archiving starts, carrying the size total named as an estimate.
 */
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveStartedEventArgs : EventArgs
    {
        public long TotalEstimatedUnarchivedSize { get; set; }
    }
}
