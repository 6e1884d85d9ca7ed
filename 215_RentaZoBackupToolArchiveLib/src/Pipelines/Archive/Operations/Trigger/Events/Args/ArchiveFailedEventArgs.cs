/*
 * Event data for a failed archive run, carrying the exception thrown.
 */
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveFailedEventArgs : EventArgs
    {
        public Exception ThrownException { get; set; }
    }
}
