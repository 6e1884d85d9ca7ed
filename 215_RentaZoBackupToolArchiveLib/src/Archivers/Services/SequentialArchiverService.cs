/*
 * Processes a request as a single zip. Archiving writes every archive, one after another, into the
 * one file at the request's destination path through a single ZipOutputStream and a single
 * archiver. Unarchiving reads that one source zip with a resolver built from the whole archive
 * list. Archiving raises started, failed and ended events per archive, while unarchiving raises
 * them once, named after the zip file, and unhandled failures are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services
{
    internal class SequentialArchiverService : ArchiverService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialArchiverService"/> class.
        /// </summary>
        /// <param name="archiverFactory">Archiver factory to use for creating new <see cref="IArchiver"/> instances.</param>
        /// <param name="fileSystem">File system to use for creating folders, files and so on.</param>
        internal SequentialArchiverService(IArchiverFactory archiverFactory, IFileSystem fileSystem, CancellationToken cancellationToken)
            : base(archiverFactory, fileSystem, cancellationToken) { }

        public override void Archive(ArchiveRequest request)
        {
            var archives = request.Source.Archives;
            var destinationZipFile = request.Destination.Path;
            var compression = request.CompressionSettings;
            // Only the parent folder is created, because the destination path names the zip file
            // itself.
            FileSystem.Directory.CreateDirectory(FileSystem.Path.GetDirectoryName(destinationZipFile));
            Archive(archives, destinationZipFile, compression);
        }

        private void Archive(IEnumerable<Archive> archives, string destinationZipPath, CompressionSettings compressionSettings)
        {
            // One archiver and one output stream serve every archive, so entries from all archives
            // land in the same zip.
            var archiver = ArchiverFactory.Create(FileSystem);
            using Stream stream = FileSystem.FileStream.New(destinationZipPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            using ZipOutputStream zipOutputStream = new ZipOutputStream(stream);
            ArchiverServiceUtils.SetCompressionLevel(zipOutputStream, compressionSettings);
            foreach (var archive in archives)
            {
                // Cancellation stops the loop between archives; the using declarations still
                // dispose the zip stream, so the file keeps only the archives written so far.
                if (CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                StartArchiving(archive, zipOutputStream, compressionSettings, archiver);
            }
        }

        private void StartArchiving(Archive archive, ZipOutputStream zipOutputStream, CompressionSettings compressionSettings, IArchiver archiver)
        {
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archive.Source,
            });
            // Unlike the parallel service, timing starts after the started event, so handler time
            // is not counted.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var resolver = new Core.RuleResolvers.SequentialArchiveRuleResolver(archive);
                archiver.Archive(archive, zipOutputStream, compressionSettings, resolver);
            }
            catch (Exception ex)
            {
                var eventArgs = new ArchiveProcessingFailedEventArgs
                {
                    ArchiveName = archive.Source,
                    ArchivePath = archive.Destination,
                    ThrownException = ex,
                };
                OnArchiveProcessingFailed(eventArgs);
                // A handled failure lets the loop go on to the next archive in the same zip; an
                // unhandled one ends the whole request and the remaining archives are skipped.
                if (!eventArgs.IsHandled)
                {
                    throw;
                }
            }
            OnArchiveProcessingEnded(new ArchiveProcessingEndedEventArgs
            {
                ArchiveName = archive.Source,
                Duration = stopwatch.Elapsed,
            });
        }

        public override void Unarchive(UnarchiveRequest request)
        {
            var archives = request.Source.Archives;
            var sourceZipFile = request.Source.Path;
            Unarchive(archives, sourceZipFile);
        }

        /// <summary>
        /// The whole zip is one unit here, so events carry the zip path rather than each archive's
        /// name.
        /// </summary>
        private void Unarchive(List<Archive> archives, string sourceZipFile)
        {
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = sourceZipFile,
            });
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // Returning on cancellation skips the ended event even though started was raised.
                if (CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                using Stream inputStream = FileSystem.FileStream.New(sourceZipFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using ZipInputStream zipInputStream = new ZipInputStream(inputStream);
                // The resolver receives the full archive list, unlike the per-archive resolvers of
                // the parallel service.
                var resolver = new Core.RuleResolvers.SequentialUnarchiveRuleResolver(archives);
                ArchiverFactory.Create(FileSystem).Unarchive(zipInputStream, resolver);
            }
            catch (Exception ex)
            {
                // ArchivePath is left unset because no single archive is being processed.
                var eventArgs = new ArchiveProcessingFailedEventArgs
                {
                    ArchiveName = sourceZipFile,
                    ThrownException = ex,
                };
                OnArchiveProcessingFailed(eventArgs);
                if (!eventArgs.IsHandled)
                {
                    throw;
                }
            }
            OnArchiveProcessingEnded(new ArchiveProcessingEndedEventArgs
            {
                ArchiveName = sourceZipFile,
                Duration = stopwatch.Elapsed,
            });
        }
    }
}
