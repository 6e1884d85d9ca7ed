using System;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has finished a file's operation.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingEnded"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class FileProcessingEndedEventArgs : EventArgs
    {
        /// <summary>
        /// The name of the processed file.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Execution time of the operation for the file after it has been completed.
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Size of the file.
        /// </summary>
        /// <value>In bytes.</value>
        public long Filesize { get; internal set; }
    }
}
