using System;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args;

// ReSharper disable once CheckNamespace

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args.Legacy
{
    /// <summary>
    /// <para>Handles event arguments withdrawn when a <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/>
    /// instance has started a file's operation.</para>
    /// <br/>
    /// <para>Element of <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.FileProcessingStarted"/>.</para>
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class ArchiveProcessingStartedEventArgs : UnarchiveStartedEventArgs
    {
        
    }
}
