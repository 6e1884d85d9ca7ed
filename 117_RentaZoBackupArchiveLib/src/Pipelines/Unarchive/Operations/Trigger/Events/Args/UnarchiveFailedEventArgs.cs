using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments that is being withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has caught an exception while trying to process a file.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService.ArchiveProcessingFailed"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class UnarchiveFailedEventArgs : EventArgs
    {
        /// <summary>
        /// The exception that stopped the unarchive run. The archiver service failure args derive
        /// from this class.
        /// </summary>
        public Exception ThrownException { get; set; }
    }
}
