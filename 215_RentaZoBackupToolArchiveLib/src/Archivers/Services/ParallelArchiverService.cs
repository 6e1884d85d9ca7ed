/*
 * Processes each archive of a request separately, running up to a fixed number at once through
 * PLINQ. Archiving writes each archive to its own zip file at that archive's destination, and
 * unarchiving reads each archive's source zip. Each archive raises started, failed and ended
 * events from a worker thread, so subscribed handlers can run concurrently, and all workers share
 * one CompressionSettings instance. A failure that no handler marks handled is rethrown inside
 * ForAll, which surfaces it wrapped in an AggregateException.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Utils.ArgumentValidator;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services
{
    internal class ParallelArchiverService : ArchiverService
    {
        private readonly int maxDegreeOfParallelism;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelArchiverService"/> class.
        /// </summary>
        /// <param name="maxDegreeOfParallelism">Max degree of parallelism to use when processing archives.</param>
        /// <param name="archiverFactory">Archiver factory to use for creating new <see cref="IArchiver"/> instances.</param>
        /// <param name="fileSystem">File system to use for creating folders, files and so on.</param>
        /// <exception cref="T:System.ArgumentException">If maxDegreeOfParallelism is 0 or negative</exception>
        internal ParallelArchiverService(IArchiverFactory archiverFactory, int maxDegreeOfParallelism, IFileSystem fileSystem, CancellationToken cancellationToken)
            : base(archiverFactory, fileSystem, cancellationToken)
        {
            // Rejects values below 1, for example 0 or -2, before any work starts.
            ArgumentValidator.Instance.AssertOutOfRange(maxDegreeOfParallelism, nameof(maxDegreeOfParallelism), min: 1);
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override void Archive(Models.ArchiveRequest.ArchiveRequest request)
        {
            var archives = request.Source.Archives;
            var path = request.Destination.Path;
            var compression = request.CompressionSettings;
            
            // Creates the request's destination directory up front; each archive's own parent
            // folder is created later in StartArchiving.
            FileSystem.Directory.CreateDirectory(path);
            // ForAll blocks until every archive is done or an unhandled exception stops the query.
            archives.AsParallel()
                .WithDegreeOfParallelism(maxDegreeOfParallelism)
                .ForAll(archive => Archive(archive, compression));
        }

        private void Archive(Archive archive, CompressionSettings compressionSettings)
        {
            var stopwatch = Stopwatch.StartNew();
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archive.Source,
            });
            // Cancellation is checked only before an archive starts. Returning here skips the
            // ended event even though started was already raised, and an archive that is already
            // running is not interrupted.
            try
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                StartArchiving(archive, compressionSettings);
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
                // When a handler sets IsHandled, the failure is swallowed and the ended event
                // still follows, so a handled archive reports both failed and ended.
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

        private void StartArchiving(Archive archive, CompressionSettings compressionSettings)
        {
            // Creates the archive's parent folder. FileMode.Create then replaces any existing
            // file, and FileShare.None keeps other handles out while the file is written.
            FileSystem.Directory.CreateDirectory(FileSystem.Path.GetDirectoryName(archive.Destination));
            using Stream outputStream = FileSystem.FileStream.New(archive.Destination, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
            using ZipOutputStream zipOutputStream = new ZipOutputStream(outputStream);
            // Sets the level before any entry is written; for non-Deflate types this converts the
            // shared settings once.
            ArchiverServiceUtils.SetCompressionLevel(zipOutputStream, compressionSettings);
            // Each archive gets its own resolver built from that archive alone.
            var resolver = new Core.RuleResolvers.ParallelArchiveRuleResolver(archive);
            ArchiverFactory.Create(FileSystem).Archive(archive, zipOutputStream, compressionSettings, resolver);
        }

        public override void Unarchive(UnarchiveRequest request)
        {
            var archives = request.Source.Archives;
            // No directory is created by this code before unarchiving.
            archives.AsParallel()
                .WithDegreeOfParallelism(maxDegreeOfParallelism)
                .ForAll(archive => Unarchive(archive));
        }

        private void Unarchive(Archive archive)
        {
            var stopwatch = Stopwatch.StartNew();
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archive.Source,
            });
            try
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                StartUnarchiving(archive);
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

        /// <summary>
        /// Opens the archive's source zip read-only; the zip stream is disposed before the file
        /// stream, in reverse order of declaration.
        /// </summary>
        private void StartUnarchiving(Archive archive)
        {
            using Stream inputStream = FileSystem.FileStream.New(archive.Source, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using ZipInputStream zipInputStream = new ZipInputStream(inputStream);
            var resolver = new Core.RuleResolvers.ParallelArchiveRuleResolver(archive);
            ArchiverFactory.Create(FileSystem).Unarchive(zipInputStream, resolver);
        }
    }
}
