using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Models.Constants;
using RentaZo.Utils.ArgumentValidator;
using System;
using K4os.Compression.LZ4.Streams;
using System.IO;
using K4os.Compression.LZ4;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core
{
    /// <summary>
    /// Base class for zip archivers. It raises per-file events and leaves the entry writing and
    /// reading to subclasses.
    /// </summary>
    internal abstract class Archiver : IArchiver
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Archiver" /> class.
        /// </summary>
        /// <param name="fileSystem">File system used to create directories and files.</param>
        protected Archiver(IFileSystem fileSystem)
        {
            FileSystem = fileSystem;
        }

        #region Events

        /// <summary>
        /// Occurs when file processing has begun for the <see cref="IArchiver"/> instance.
        /// </summary>
        internal event EventHandler<FileProcessingStartedEventArgs> FileProcessingStarted;

        /// <summary>
        /// Occurs when file processing fails for the <see cref="IArchiver"/> instance.
        /// </summary>
        internal event EventHandler<FileProcessingFailedEventArgs> FileProcessingFailed;

        /// <summary>
        /// Occurs when file processing has ended for the <see cref="IArchiver"/> instance successfully or with some failures.
        /// </summary>
        internal event EventHandler<FileProcessingEndedEventArgs> FileProcessingEnded;

        /// <summary>
        /// Copying through ?. keeps the raise safe if a handler unsubscribes concurrently.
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

        internal IFileSystem FileSystem { get; }

        /// <summary>
        /// Creates a zip archive from an <see cref="Archive"/> object.
        /// </summary>
        /// <param name="archive">The archive to create.</param>
        /// <param name="zipOutputStream">The zip output stream to write entries into.</param>
        /// <param name="compressionSettings">The compression method, level etc.</param>
        /// <param name="ruleResolver">The rule resolver to use.</param>
        public abstract void Archive(Models.Archive archive, ZipOutputStream zipOutputStream, CompressionSettings compressionSettings, IArchiveRuleResolver ruleResolver);

        /// <summary>
        /// Extracts all existing content from a zip <see cref="Models.Archive"/> object.
        /// </summary>
        /// <param name="zipInputStream">The zip input stream to read from.</param>
        /// <param name="ruleResolver">The rule resolver to use.</param>
        public abstract void Unarchive(ZipInputStream zipInputStream, IUnarchiveRuleResolver ruleResolver);
    }
}
