/*
 * Pre-archive step that normalizes every archive in the request in place. It resolves each archive
 * source against the request's source directory, builds the archive destination by output mode,
 * turns include, exclude and map sources into full paths under the archive source, and cleans map
 * destinations as zip entry names. It also creates default compression settings when none are set.
 * When a custom preprocessor is registered, it runs each resolved source path through it last.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using ArchiveRequest = RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class SourcePreprocessor : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            var source = context.Request.Source;
            var destination = context.Request.Destination;
            var customPreprocessor = context.ServiceProvider.GetService<IPreprocessor>();

            // An empty or null archive list is rejected before anything in the request is changed.
            ArgumentValidator.Instance
                .AssertNotNullOrEmpty(source.Archives, nameof(source.Archives));

            if (context.Request.CompressionSettings == null)
            {
                context.Request.CompressionSettings = new ArchiveRequest.CompressionSettings();
            }

            foreach (var archive in source.Archives)
            {
                // The source must be resolved first, because destination naming and the include,
                // exclude and map paths all build on the resolved archive source.
                archive.Source = PathUtils.BuildFullPathIfNot(source.Directory, archive.Source);
                archive.Destination = PreprocessDestination(destination, archive);
                archive.Include = BuildFullPathsIfNot(archive.Include, archive.Source)?.ToList();
                archive.Exclude = BuildFullPathsIfNot(archive.Exclude, archive.Source)?.ToList();
                archive.Map?.ForEach(entry => PreprocessMapEntry(entry, archive.Source));

                // Custom preprocessing runs only after all paths are full, so it receives resolved
                // source paths; destinations are never passed to it.
                if (customPreprocessor != null)
                {
                    archive.Source = customPreprocessor.PreprocessSourcePathsFinally(archive.Source);
                    archive.Include = archive.Include?.Select(include => customPreprocessor.PreprocessSourcePathsFinally(include)).ToList();
                    archive.Exclude = archive.Exclude?.Select(exclude => customPreprocessor.PreprocessSourcePathsFinally(exclude)).ToList();
                    archive.Map?.ForEach(entry => entry.Source = customPreprocessor.PreprocessSourcePathsFinally(entry.Source));
                }
            }
        }

        private static string PreprocessDestination(ArchiveRequest.Destination destination, Models.Archive archive)
        {
            // A missing destination defaults to the last segment of the source, e.g.
            // C:\data\photos gives photos, which Parallel turns into photos.zip under the output
            // folder.
            string fileDestination = archive.Destination;
            if (string.IsNullOrEmpty(archive.Destination))
            {
                fileDestination = Path.GetFileName(archive.Source);
            }

            switch (destination.OutputType)
            {
                case ArchiveMode.Parallel:
                    // The extension test reads the given destination, not the defaulted name, so a
                    // defaulted name always gets .zip appended, e.g. a source file notes.txt gives
                    // notes.txt.zip.
                    if (!Path.HasExtension(archive.Destination))
                    {
                        fileDestination += ".zip";
                    }

                    return PathUtils.BuildFullPathIfNot(destination.Path, fileDestination);
                case ArchiveMode.Sequential:
                    return PathUtils.ValidateCleanZipEntryName(fileDestination);
                default:
                    throw new ArgumentOutOfRangeException($"{destination.OutputType} is not a valid {nameof(destination.OutputType)}.");
            }
        }

        private static IEnumerable<string> BuildFullPathsIfNot(IEnumerable<string> paths, string archiveSource)
        {
            return paths
                ?.Select(path => PathUtils.BuildFullPathIfNot(archiveSource, path))
                .ToList();
        }

        private static void PreprocessMapEntry(MapEntry entry, string archiveSource)
        {
            entry.Source = PathUtils.BuildFullPathIfNot(archiveSource, entry.Source);
            entry.Destination = PathUtils.ValidateCleanZipEntryName(entry.Destination);
        }
    }
}
