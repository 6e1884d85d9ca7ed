using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments that is being withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has caught an exception while trying to process a file.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService.ArchiveProcessingFailed"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ArchiveFailedEventArgs : EventArgs
    {
        /// <summary>
        /// The exception that stopped the archive run. It is set by whoever raises the event.
        /// </summary>
        public Exception ThrownException { get; set; }
    }
}
