/*
 * Event data for a finished archive run, carrying how long it took.
 */
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveEndedEventArgs : EventArgs
    {
        public TimeSpan Duration { get; set; }
    }
}
