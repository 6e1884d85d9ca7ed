using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// Provides data for the FileProcessingEnded event.
    /// </summary>
    public class FileProcessingEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the file or entry that was processed.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Time elapsed processing the file or entry.
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Size of the processed file in bytes.
        /// </summary>
        public long Filesize { get; internal set; }
    }
}
