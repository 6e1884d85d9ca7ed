using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args;

// ReSharper disable once CheckNamespace

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args.Legacy
{
    /// <summary>
    /// <para>Handles event arguments that is being withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has caught an exception while trying to process a file.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingFailed"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ArchiveProcessingFailedEventArgs : UnarchiveFailedEventArgs
    {
    }
}
