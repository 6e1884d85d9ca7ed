/*
 * Defines the base for archivers that write archive content into a SharpZipLib zip output stream
 * and extract content from a zip input stream, each step guided by a rule resolver. Subclasses
 * implement Archive and Unarchive and call the protected raisers to report each file as started,
 * failed or ended. The file-system abstraction is given at construction and shared with subclasses
 * through the field.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using System;
using System.IO.Abstractions;
using ICSharpZipLibZipOutputStream = ICSharpCode.SharpZipLib.Zip.ZipOutputStream;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    internal abstract class Archiver : IArchiver
    {
        /// <summary>
        /// Not readonly, so code inside the assembly can replace it after construction.
        /// </summary>
        internal IFileSystem fileSystem;
        public abstract void Archive(Archive archive, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutputStream, CompressionSettings compressionSettings, IArchiveRuleResolver ruleResolver);

        public abstract void Unarchive(ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream, IUnarchiveRuleResolver ruleResolver);

        internal event EventHandler<FileProcessingStartedEventArgs> FileProcessingStarted;
        internal event EventHandler<FileProcessingFailedEventArgs> FileProcessingFailed;
        internal event EventHandler<FileProcessingEndedEventArgs> FileProcessingEnded;
        protected virtual void OnFileProcessingStarted(FileProcessingStartedEventArgs args)
        {
            // With no subscribers the null-conditional call does nothing, so raising an event
            // never requires handlers to be attached.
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

        protected Archiver(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }
    }
}
