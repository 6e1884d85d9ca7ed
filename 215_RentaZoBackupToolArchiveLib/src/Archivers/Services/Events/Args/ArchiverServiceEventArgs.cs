using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args.Legacy
{
    /// <summary>
    /// Provides data for the archive processing started event.
    /// </summary>
    public class ArchiveProcessingStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Filename of the archive that started being processed.
        /// </summary>
        public string ArchiveFilename { get; set; }
    }

    /// <summary>
    /// Provides data for the archive processing failed event.
    /// </summary>
    public class ArchiveProcessingFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Filename of the archive that encountered a failure while processing.
        /// </summary>
        public string ArchiveFilename { get; set; }
        /// <summary>
        /// Exception that was thrown while processing the archive.
        /// </summary>
        public Exception ThrownException { get; set; }
    }

    /// <summary>
    /// Provides data for the archive processing ended event.
    /// </summary>
    public class ArchiveProcessingEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Filename of the archive that was processed.
        /// </summary>
        public string ArchiveFilename { get; set; }
        /// <summary>
        /// Duration of the operation in the archive.
        /// </summary>
        public TimeSpan? Duration { get; set; }
    }
}
