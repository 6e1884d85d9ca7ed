using System;
using System.IO.Abstractions;
using System.Threading;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services
{
    /// <summary>
    /// Shared base for archive services. It owns the per-archive started, failed and ended events
    /// and the cancellation token that the subclasses check before each archive.
    /// </summary>
    internal abstract class ArchiverService
    {
        public abstract void Archive(Models.ArchiveRequest.ArchiveRequest request);
        public abstract void Unarchive(UnarchiveRequest request);

        #region Events

        public event EventHandler<ArchiveProcessingStartedEventArgs> ArchiveProcessingStarted;
        public event EventHandler<ArchiveProcessingFailedEventArgs> ArchiveProcessingFailed;
        public event EventHandler<ArchiveProcessingEndedEventArgs> ArchiveProcessingEnded;

        /// <summary>
        /// These raisers copy the delegate through ?. so that a handler removed between the check
        /// and the call cannot cause a null reference.
        /// </summary>
        protected virtual void OnArchiveProcessingStarted(ArchiveProcessingStartedEventArgs args)
        {
            ArchiveProcessingStarted?.Invoke(this, args);
        }

        protected virtual void OnArchiveProcessingFailed(ArchiveProcessingFailedEventArgs args)
        {
            ArchiveProcessingFailed?.Invoke(this, args);
        }

        protected virtual void OnArchiveProcessingEnded(ArchiveProcessingEndedEventArgs args)
        {
            ArchiveProcessingEnded?.Invoke(this, args);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiverService"/> class.
        /// </summary>
        /// <param name="archiverFactory">Archiver factory to use for creating new <see cref="IArchiver"/> instances.</param>
        /// <param name="fileSystem">File system to use for creating folders, files and so on.</param>
        /// <param name="cancellationToken">Cancellation token in case it should be possible to cancel</param>
        internal ArchiverService(IArchiverFactory archiverFactory, IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            ArchiverFactory = archiverFactory;
            FileSystem = fileSystem;
            CancellationToken = cancellationToken;
        }

        internal IArchiverFactory ArchiverFactory { get; }
        internal IFileSystem FileSystem { get; }
        internal CancellationToken CancellationToken { get; }
    }
}
