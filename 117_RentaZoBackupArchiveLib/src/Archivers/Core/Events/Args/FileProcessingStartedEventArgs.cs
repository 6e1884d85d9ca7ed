using System;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has started a file's operation.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingStarted"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class FileProcessingStartedEventArgs : EventArgs
    {
        /// <summary>The name of the processed file.</summary>
        public string Filename { get; set; }
    }
}
