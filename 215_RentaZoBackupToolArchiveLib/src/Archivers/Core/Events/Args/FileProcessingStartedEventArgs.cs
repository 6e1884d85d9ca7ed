using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// Provides data for the FileProcessingStarted event.
    /// </summary>
    public class FileProcessingStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the file or entry being processed.
        /// </summary>
        public string Filename { get; set; }
    }
}
