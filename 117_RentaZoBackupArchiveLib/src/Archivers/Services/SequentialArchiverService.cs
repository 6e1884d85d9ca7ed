/*
 * Writes all archives of a request into one zip file, one after another, and extracts a single zip
 * file back using rules for all of its archives. Archiving opens one output stream and one
 * archiver for the whole request and raises started, failed and ended events for each archive.
 * Unarchiving raises a single pair of events named by the source zip path. A failure raises the
 * failed event and is rethrown unless a handler sets IsHandled.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using ArchiveRequest = RentaZo.Backup.ArchiveLib.Models.ArchiveRequest.ArchiveRequest;
using UnarchiveRequest = RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest.UnarchiveRequest;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services
{
    internal class SequentialArchiverService : ArchiverService
    {
        internal SequentialArchiverService(IArchiverFactory archiverFactory, IFileSystem fileSystem, CancellationToken cancellationToken) : base(archiverFactory, fileSystem, cancellationToken)
        {
        }

        public override void Archive(ArchiveRequest request)
        {
            var source = request.Source;
            var destination = request.Destination;
            var compressionSettings = request.CompressionSettings;
            var archives = source.Archives;
            var destinationZipPath = destination.Path;
            // The destination path names the zip file itself, so only its parent directory is
            // created.
            var destinationDirectoryName = fileSystem.Path.GetDirectoryName(destinationZipPath);
            fileSystem.Directory.CreateDirectory(destinationDirectoryName);
            Archive(archives, destinationZipPath, compressionSettings);
        }

        private void Archive(IEnumerable<Archive> archives, string destinationZipPath, CompressionSettings compressionSettings)
        {
            // One archiver and one zip stream serve every archive, so all entries land in the same
            // zip in enumeration order.
            var archiver = archiverFactory.Create(fileSystem);
            using Stream outputStream = fileSystem.FileStream.New(destinationZipPath, FileMode.Create, FileAccess.Write, FileShare.None);
            using var zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(outputStream);
            zipOutputStream.SetLevel(compressionSettings);
            foreach (var archive in archives)
            {
                // Breaking out still disposes both streams, so the zip keeps the archives written
                // before cancellation.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                StartArchiving(archive, zipOutputStream, compressionSettings, archiver);
            }
        }

        private void StartArchiving(Archive archive, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOutputStream, CompressionSettings compressionSettings, IArchiver archiver)
        {
            var archiveName = string.IsNullOrEmpty(archive.SourceLogging) ? archive.Source : archive.SourceLogging;
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archiveName
            });
            // The timer starts after the started event, so handler time in that event is excluded
            // from the duration.
            var timer = Stopwatch.StartNew();
            try
            {
                var ruleResolver = new SequentialArchiveRuleResolver(archive, fileSystem);
                archiver.Archive(archive, zipOutputStream, compressionSettings, ruleResolver);
            }
            catch (Exception e)
            {
                var args = new ArchiveProcessingFailedEventArgs
                {
                    ArchiveName = archiveName,
                    ArchivePath = archive.Destination,
                    ThrownException = e
                };
                OnArchiveProcessingFailed(args);
                if (!args.IsHandled)
                {
                    throw;
                }
            }
            OnArchiveProcessingEnded(new ArchiveProcessingEndedEventArgs
            {
                ArchiveName = archiveName,
                Duration = timer.Elapsed
            });
        }

        /// <summary>
        /// The request's Path names the single zip to read; its archive list is handed whole to the
        /// rule resolver.
        /// </summary>
        public override void Unarchive(UnarchiveRequest request)
        {
            var archives = request.Source.Archives;
            var sourceZipFile = request.Source.Path;
            Unarchive(archives, sourceZipFile);
        }

        /// <summary>
        /// Events here cover the entire zip, not each archive in the list.
        /// </summary>
        private void Unarchive(List<Archive> archives, string sourceZipFile)
        {
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = sourceZipFile
            });
            var timer = Stopwatch.StartNew();
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Returning here skips the ended event, so a cancelled run reports a start
                    // with no end.
                    return;
                }
                using var inputStream = fileSystem.FileStream.New(sourceZipFile, FileMode.Open, FileAccess.Read);
                using var zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(inputStream);
                // The resolver receives every archive of the request, so one pass over the zip
                // stream can handle entries for all of them.
                var ruleResolver = new SequentialUnarchiveRuleResolver(archives, fileSystem);
                archiverFactory
                    .Create(fileSystem)
                    .Unarchive(zipInputStream, ruleResolver);
            }
            catch (Exception e)
            {
                // ArchivePath is left unset because this failure concerns the whole zip rather
                // than one archive.
                var args = new ArchiveProcessingFailedEventArgs
                {
                    ArchiveName = sourceZipFile,
                    ThrownException = e
                };
                OnArchiveProcessingFailed(args);
                if (!args.IsHandled)
                {
                    throw;
                }
            }
            OnArchiveProcessingEnded(new ArchiveProcessingEndedEventArgs
            {
                ArchiveName = sourceZipFile,
                Duration = timer.Elapsed
            });
        }
    }
}
