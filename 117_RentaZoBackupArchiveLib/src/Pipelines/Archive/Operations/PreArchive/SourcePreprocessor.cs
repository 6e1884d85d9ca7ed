/*
 * Turns every archive's paths into the form the later steps work with. Each archive source is
 * first made full against the request's source directory. Its include, exclude and map source
 * paths are then made full against that resolved archive source, so the order of those assignments
 * matters. Destinations become full zip paths under the output path in Parallel mode and cleaned
 * entry names in Sequential mode. An optional IPreprocessor from the service provider gets a last
 * pass over the source paths, and missing compression settings are replaced with defaults.
 */
using RentaZo.Backup.ArchiveLib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.DependencyInjection;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class SourcePreprocessor : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            Source source = context.Request.Source;
            Destination destinationInfo = context.Request.Destination;
            IPreprocessor customPreprocessor = context.ServiceProvider.GetService<IPreprocessor>();
            IFileSystem fileSystem = context.ServiceProvider.GetService<IFileSystem>();
            ArgumentValidator.Instance.AssertNotNullOrEmpty(source.Archives, nameof(source.Archives));
            // Ensures the request carries compression settings even when the caller supplied none.
            context.Request.CompressionSettings ??= new CompressionSettings();

            foreach (Models.Archive archive in source.Archives)
            {
                // Must run before the include, exclude and map lines, which resolve their relative
                // paths against this updated value.
                archive.Source = fileSystem.Path.BuildFullPathIfNot(source.Directory, archive.Source);
                archive.Destination = PreprocessDestination(destinationInfo, archive, fileSystem);
                archive.Include = BuildFullPathsIfNot(archive.Include, archive.Source, fileSystem)?.ToList();
                archive.Exclude = BuildFullPathsIfNot(archive.Exclude, archive.Source, fileSystem)?.ToList();
                archive.Map?.ForEach(entry => PreprocessMapEntry(entry, archive.Source, fileSystem));

                // if compression of Database backup happens every pre and post process steps needs to be disabled as all processes are going on a separated backup archive.
                if (!context.Request.CompressDatabaseBackup
                    && customPreprocessor != null)
                {
                    // Runs after the paths have been resolved, so the custom preprocessor sees the
                    // resolved forms; map destinations are not passed to it.
                    archive.Source = customPreprocessor.PreprocessSourcePathsFinally(archive.Source);
                    archive.Include = archive.Include?.Select(include => customPreprocessor.PreprocessSourcePathsFinally(include)).ToList();
                    archive.Exclude = archive.Exclude?.Select(exclude => customPreprocessor.PreprocessSourcePathsFinally(exclude)).ToList();
                    archive.Map?.ForEach(entry => entry.Source = customPreprocessor.PreprocessSourcePathsFinally(entry.Source));
                }
            }
        }

        /// <summary>
        /// Falls back to the source's file or folder name when no destination is given; for
        /// example, source 'C:\data\photos' with an empty destination gives 'photos'.
        /// </summary>
        private static string PreprocessDestination(Destination destination, Models.Archive archive, IFileSystem fileSystem)
        {
            string destinationPath = archive.Destination;
            if (string.IsNullOrEmpty(archive.Destination))
            {
                destinationPath = fileSystem.Path.GetFileName(archive.Source);
            }

            switch (destination.OutputType)
            {
                case ArchiveMode.Parallel:
                    // The extension test reads archive.Destination, not the fallback name, so an
                    // empty destination always gets .zip: source 'C:\data\report.txt' becomes
                    // 'report.txt.zip' before it is combined with the output path.
                    if (!fileSystem.Path.HasExtension(archive.Destination))
                    {
                        destinationPath += ".zip";
                    }
                    return fileSystem.Path.BuildFullPathIfNot(destination.Path, destinationPath);
                case ArchiveMode.Sequential:
                    return fileSystem.Path.ValidateCleanZipEntryName(destinationPath);
                default:
                    throw new ArgumentOutOfRangeException($"{destination.OutputType} is not a valid {nameof(destination.OutputType)}.");
            }
        }

        /// <summary>
        /// Keeps a null list null, so the validator's null checks and the later null-conditional
        /// calls still apply.
        /// </summary>
        private static IEnumerable<string>? BuildFullPathsIfNot(IEnumerable<string>? paths, string archiveSource, IFileSystem fileSystem)
        {
            return paths == null
                ? null
                : paths.Select(path => fileSystem.Path.BuildFullPathIfNot(archiveSource, path)).ToList();
        }

        /// <summary>
        /// Map sources resolve against the archive source like includes, while map destinations are
        /// only cleaned as zip entry names.
        /// </summary>
        private static void PreprocessMapEntry(MapEntry entry, string archiveSource, IFileSystem fileSystem)
        {
            entry.Source = fileSystem.Path.BuildFullPathIfNot(archiveSource, entry.Source);
            entry.Destination = fileSystem.Path.ValidateCleanZipEntryName(entry.Destination);
        }
    }
}
