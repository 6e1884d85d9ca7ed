using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// <para>Handles event arguments withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has started a file's operation.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Services.ArchiverService.ArchiveProcessingStarted"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ArchiveStartedEventArgs : EventArgs
    {
        
    }
}
