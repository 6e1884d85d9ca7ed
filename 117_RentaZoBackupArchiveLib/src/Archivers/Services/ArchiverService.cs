/*
 * Base class for the archiving services. Subclasses implement Archive and Unarchive. They share
 * the factory, the file system abstraction and the cancellation token fixed at construction, and
 * report progress through three events raised via the protected On methods. The constructor is
 * private protected, so only derived types inside this assembly can create an instance.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core;
using System;
using System.IO.Abstractions;
using System.Threading;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services
{
    internal abstract class ArchiverService
    {
        protected readonly IArchiverFactory archiverFactory;
        protected readonly IFileSystem fileSystem;
        /// <summary>
        /// The token is captured once, so every Archive or Unarchive call on the same instance
        /// observes the same cancellation scope.
        /// </summary>
        protected readonly CancellationToken cancellationToken;

        public abstract void Archive(ArchiveRequest request);
        public abstract void Unarchive(UnarchiveRequest request);

        private protected ArchiverService(IArchiverFactory archiverFactory, IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            this.archiverFactory = archiverFactory;
            this.fileSystem = fileSystem;
            this.cancellationToken = cancellationToken;
        }

        #region Events
        public event EventHandler<ArchiveProcessingStartedEventArgs> ArchiveProcessingStarted;
        public event EventHandler<ArchiveProcessingFailedEventArgs> ArchiveProcessingFailed;
        public event EventHandler<ArchiveProcessingEndedEventArgs> ArchiveProcessingEnded;

        /// <summary>
        /// Each raiser is virtual so subclasses can add behaviour around the event; with no
        /// subscribers the null-conditional Invoke does nothing.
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
    }
}
