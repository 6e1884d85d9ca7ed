using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// Reports only how long the whole archive run took.
    /// </summary>
    public class ArchiveEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Execution time of the operation for the file after it has been completed.
        /// </summary>
        public TimeSpan Duration { get; set; }
    }
}
