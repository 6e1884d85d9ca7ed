using System;
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Models;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    /// <summary>
    /// An encapsulation of <see cref="ICSharpCode.SharpZipLib"/>, which contains the two exposed methods:
    /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.Archive"/>,
    /// <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver.Unarchive"/>.
    /// </summary>
    internal abstract class Archiver : IArchiver
    {
        protected readonly IFileSystem fileSystem;

        /// <summary>
        /// The file system is injected so that all file access in subclasses can be swapped.
        /// </summary>
        protected Archiver(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// Specifies what should happen when the processing of a file has started.
        /// </summary>
        public event EventHandler<FileProcessingStartedEventArgs> FileProcessingStarted;

        /// <summary>
        /// Specifies what should happen when the processing of a file has failed.
        /// </summary>
        public event EventHandler<FileProcessingFailedEventArgs> FileProcessingFailed;

        /// <summary>
        /// Specifies what should happen when the processing of a file has completed.
        /// </summary>
        public event EventHandler<FileProcessingEndedEventArgs> FileProcessingEnded;

        public abstract void Archive(Archive archive, ZipOutputStream zipOutputStream,
            ArchiveRequest.CompressionSettings compressionSettings, IArchiveRuleResolver ruleResolver);

        public abstract void Unarchive(ZipInputStream zipInputStream, IUnarchiveRuleResolver ruleResolver);

        #region Invocation

        /// <summary>
        /// The null-conditional invoke makes raising an event with no subscribers a no-op. Handlers
        /// run synchronously on the archiving thread, so a handler that throws stops the file being
        /// processed.
        /// </summary>
        protected virtual void OnFileProcessingStarted(FileProcessingStartedEventArgs args)
        {
            FileProcessingStarted?.Invoke(this, args);
        }

        protected virtual void OnFileProcessingFailed(FileProcessingFailedEventArgs args)
        {
            FileProcessingFailed?.Invoke(this, args);
        }

        protected virtual void OnFileProcessingEnded(FileProcessingEndedEventArgs args)
        {
            FileProcessingEnded?.Invoke(this, args);
        }

        #endregion
    }
}
