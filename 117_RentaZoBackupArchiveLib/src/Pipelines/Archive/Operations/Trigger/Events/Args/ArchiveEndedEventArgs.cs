/*
 * Carries the elapsed time of a successful archive run to ArchiveEnded handlers.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    public class ArchiveEndedEventArgs : EventArgs
    {
        public TimeSpan Duration { get; set; }
    }
}
