using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// Provides data for the FileProcessingFailed event.
    /// </summary>
    public class FileProcessingFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the file or entry being processed when the failure occurred.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Exception that was thrown while processing the file or entry.
        /// </summary>
        public Exception ThrownException { get; set; }
    }
}
