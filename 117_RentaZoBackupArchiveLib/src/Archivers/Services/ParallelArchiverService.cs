/*
 * Processes each archive of a request as its own zip file, running up to maxDegreeOfParallelism of
 * them at once through PLINQ. Every archive gets a new archiver from the factory and a new
 * ParallelArchiveRuleResolver, so no archiver instance is shared between threads. For each archive
 * the service raises a started event, does the work, and then raises an ended event carrying the
 * elapsed time; a failure raises a failed event and is rethrown unless a handler marks it handled.
 * Cancellation is checked only before an archive begins, not while it is written.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Utils.ArgumentValidator;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using ArchiveRequest = RentaZo.Backup.ArchiveLib.Models.ArchiveRequest.ArchiveRequest;
using UnarchiveRequest = RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest.UnarchiveRequest;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services
{
    internal class ParallelArchiverService : ArchiverService
    {
        private readonly int maxDegreeOfParallelism;

        internal ParallelArchiverService(IArchiverFactory archiverFactory, int maxDegreeOfParallelism, IFileSystem fileSystem, CancellationToken cancellationToken) : base(archiverFactory, fileSystem, cancellationToken)
        {
            // Rejects values out of range against the bound 1; the value is passed unchanged to
            // WithDegreeOfParallelism.
            ArgumentValidator.Instance.AssertOutOfRange(maxDegreeOfParallelism, nameof(maxDegreeOfParallelism), 1);
            this.maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override void Archive(ArchiveRequest request)
        {
            var source = request.Source;
            var destination = request.Destination;
            var compressionSettingss = request.CompressionSettings;
            var archives = source.Archives;
            var destinationZipPath = destination.Path;
            // Here the destination path itself is created as a directory; each archive then writes
            // to its own Destination path.
            fileSystem.Directory.CreateDirectory(destinationZipPath);
            // ForAll runs the callbacks concurrently, so the raised events may arrive from several
            // threads at once, and an exception that is not handled surfaces from the query
            // wrapped in an AggregateException.
            archives
                .AsParallel()
                .WithDegreeOfParallelism(maxDegreeOfParallelism)
                .ForAll(archive => Archive(archive, compressionSettingss));
        }

        private void Archive(Archive archive, CompressionSettings compressionSettings)
        {
            var timer = Stopwatch.StartNew();
            // The name reported in events is SourceLogging when it is set, otherwise Source.
            var archiveName = string.IsNullOrEmpty(archive.SourceLogging) ? archive.Source : archive.SourceLogging;
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archiveName
            });
            try
            {
                // Returning here skips the ended event, so a cancelled archive reports a start
                // without an end.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                StartArchiving(archive, compressionSettings);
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
                // When a handler marks the failure handled, execution continues to the ended
                // event, so a failed archive still reports a duration.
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

        private void StartArchiving(Archive archive, CompressionSettings compressionSettings)
        {
            // The parent of each archive's zip path is created as well, since Destination may lie
            // in a subfolder below the request's destination directory.
            var destinationDirectoryName = fileSystem.Path.GetDirectoryName(archive.Destination);
            fileSystem.Directory.CreateDirectory(destinationDirectoryName);
            // FileMode.Create overwrites an existing zip, and FileShare.None blocks other opens
            // while it is being written.
            using var outputStream = fileSystem.FileStream.New(archive.Destination, FileMode.Create, FileAccess.Write, FileShare.None);
            using var zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(outputStream);
            zipOutputStream.SetLevel(compressionSettings);
            // The using declarations dispose the zip stream and then the file stream when this
            // method returns, after the archiver has written all entries.
            var ruleResolver = new ParallelArchiveRuleResolver(archive, fileSystem);
            archiverFactory
                .Create(fileSystem)
                .Archive(archive, zipOutputStream, compressionSettings, ruleResolver);
        }

        /// <summary>
        /// Unlike archiving, no directories are created here; each archive's Source is opened as a
        /// zip and extracted through its own archiver.
        /// </summary>
        public override void Unarchive(UnarchiveRequest request)
        {
            var archives = request.Source.Archives;
            archives
                .AsParallel()
                .WithDegreeOfParallelism(maxDegreeOfParallelism)
                .ForAll(archive => Unarchive(archive));
        }

        private void Unarchive(Archive archive)
        {
            // The reported name is always Source; SourceLogging is not used when unarchiving.
            var timer = Stopwatch.StartNew();
            OnArchiveProcessingStarted(new ArchiveProcessingStartedEventArgs
            {
                ArchiveName = archive.Source
            });
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                StartUnarchiving(archive);
            }
            catch (Exception e)
            {
                var args = new ArchiveProcessingFailedEventArgs
                {
                    ArchiveName = archive.Source,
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
                ArchiveName = archive.Source,
                Duration = timer.Elapsed
            });
        }
        private void StartUnarchiving(Archive archive)
        {
            using var inputStream = fileSystem.FileStream.New(archive.Source, FileMode.Open, FileAccess.Read);
            using var zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(inputStream);
            // The same ParallelArchiveRuleResolver type used for archiving serves as the unarchive
            // rule resolver, built from the single archive.
            var ruleResolver = new ParallelArchiveRuleResolver(archive, fileSystem);
            archiverFactory
                .Create(fileSystem)
                .Unarchive(zipInputStream, ruleResolver);
        }
    }
}
