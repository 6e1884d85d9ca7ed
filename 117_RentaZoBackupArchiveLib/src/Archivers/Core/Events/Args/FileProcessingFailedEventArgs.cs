using System;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments that is being withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has caught an exception while trying to process a file.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingFailed"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class FileProcessingFailedEventArgs : EventArgs
    {
        /// <summary>The name of the processed file.</summary>
        public string Filename { get; set; }

        /// <summary>The caught exception that thrown <b>after</b> <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
        ///component tried to process a file.</summary>
        public Exception ThrownException { get; set; }
    }
}
