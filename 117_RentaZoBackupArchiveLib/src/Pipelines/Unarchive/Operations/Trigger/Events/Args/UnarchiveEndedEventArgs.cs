using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// Reports only how long the whole unarchive run took.
    /// </summary>
    public class UnarchiveEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Execution time of the operation for the file after it has been completed.
        /// </summary>
        public TimeSpan Duration { get; set; }
    }
}
