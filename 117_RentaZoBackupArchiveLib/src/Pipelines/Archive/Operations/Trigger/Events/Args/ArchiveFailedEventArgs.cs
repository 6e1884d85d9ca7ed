/*
 * Carries the exception that made archiving fail to ArchiveFailed handlers.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveFailedEventArgs : EventArgs
    {
        public Exception? ThrownException { get; set; }
    }
}
