/*
 * Checks every archive of a request against the output mode and collects one readable message per
 * failed rule instead of throwing, so an empty result means no rule failed. Validate runs the
 * mode-specific checks on each archive's source and destination first. It then runs the shared
 * checks on include, exclude and map paths, appending messages in that fixed order. An unknown
 * output mode throws rather than adding a message, which ends validation for the remaining
 * archives. The destination rules match what SourcePreprocessor produces: full paths for Parallel
 * and cleaned entry names for Sequential.
 */
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.OperationUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Extensions;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class ArchiveValidator : IValidator<ArchiveContext>
    {
        /// <summary>
        /// Returns a read-only view of the collected messages. Each message names the archive by
        /// its source path and lists the offending paths one per line after a newline.
        /// </summary>
        public IReadOnlyCollection<string> Validate(ArchiveContext context)
        {
            Source sourceInfo = context.Request.Source;
            Destination outputInfo = context.Request.Destination;
            // Resolved from the context's service provider; every existence and path check below
            // goes through this instance.
            IFileSystem fileSystem = context.ServiceProvider.GetService<IFileSystem>();

            List<string> invalidValues = new List<string>();
            foreach (Models.Archive archive in sourceInfo.Archives)
            {
                // The mode is read from the shared destination, so all archives of one request are
                // checked by the same rules.
                switch (outputInfo.OutputType)
                {
                    case ArchiveMode.Parallel:
                        ValidateParallelArchive(archive, invalidValues, fileSystem);
                        break;
                    case ArchiveMode.Sequential:
                        ValidateSequentialArchive(archive, invalidValues, fileSystem);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
                }


                // Every check below adds a message only when its result is non-null and non-empty,
                // so a missing or clean list adds nothing.
                IEnumerable<string>? notExistingPathIncludes = ValidatorUtils.GetNotExistingPaths(archive.Include, fileSystem);
                if (notExistingPathIncludes != null && notExistingPathIncludes.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, directory or file could not be found for included sources:" + "\n" + string.Join("\n", notExistingPathIncludes));
                }

                IEnumerable<string>? notExistingPathExcludes = ValidatorUtils.GetNotExistingPaths(archive.Exclude, fileSystem);
                if (notExistingPathExcludes != null && notExistingPathExcludes.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, directory or file could not be found for excluded sources:" + "\n" + string.Join("\n", notExistingPathExcludes));
                }


                // Include and exclude lists are checked twice, once for existence and once against
                // archive.Source, so one bad path can produce two messages.
                IEnumerable<string>? invalidIncludePaths = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Include, fileSystem);
                if (invalidIncludePaths != null && invalidIncludePaths.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, the following included sources are not children of the root path:" + "\n" + string.Join("\n", invalidIncludePaths));
                }

                IEnumerable<string>? invalidExcludePaths = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Exclude, fileSystem);
                if (invalidExcludePaths != null && invalidExcludePaths.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, the following excluded sources are not children of the root path:" + "\n" + string.Join("\n", invalidExcludePaths));
                }


                // When Map is null the selection yields null rather than an empty list, and that
                // null is passed straight to the helper; the selection is rebuilt for each map
                // check.
                IEnumerable<string>? invalidSourcesInMap = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Map?.Select(entry => entry.Source).ToList(), fileSystem);
                if (invalidSourcesInMap != null && invalidSourcesInMap.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, the following custom sources are not children of the root path:" + "\n" + string.Join("\n", invalidSourcesInMap));
                }

                IEnumerable<string>? notExistingSourcesInMap = ValidatorUtils.GetNotExistingPaths(archive.Map?.Select(entry => entry.Source).ToList(), fileSystem);
                if (notExistingSourcesInMap != null && notExistingSourcesInMap.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, directory or file could not be found for custom sources:" + "\n" + string.Join("\n", notExistingSourcesInMap));
                }

                // Map destinations get the relative-path and zip-convention checks, while map
                // sources get the same root and existence checks as includes.
                IEnumerable<string>? notRelativeSourcesInMap = ValidatorUtils.GetNotRelativePaths(archive.Map?.Select(entry => entry.Destination).ToList(), fileSystem);
                if (notRelativeSourcesInMap != null && notRelativeSourcesInMap.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, the following custom destinations are not relatives:" + "\n" + string.Join("\n", notRelativeSourcesInMap));
                }

                IEnumerable<string>? notZipConventionalDestinationsInMap = ValidatorUtils.GetNotZipConventionalPaths(archive.Map?.Select(entry => entry.Destination).ToList());
                if (notZipConventionalDestinationsInMap != null && notZipConventionalDestinationsInMap.Any())
                {
                    invalidValues.Add($"For '{archive.Source}' archive, the following custom destinations are not following zip convention:" + "\n" + string.Join("\n", notZipConventionalDestinationsInMap));
                }
            }

            return invalidValues.AsReadOnly();
        }

        /// <summary>
        /// Sequential mode accepts either a file or a directory as source and requires a relative,
        /// zip-conventional destination, matching the cleaned entry name SourcePreprocessor gives
        /// it.
        /// </summary>
        private static void ValidateSequentialArchive(
            Models.Archive archive,
            List<string> invalidValues,
            IFileSystem fileSystem)
        {
            if (!fileSystem.Directory.Exists(archive.Source)
                && !fileSystem.File.Exists(archive.Source))
            {
                invalidValues.Add($"For '{archive.Source}' archive, no folder or file exists on the path:\n'{archive.Source}'\n");
            }

            // IsPathFullyQualifiedCustom is used in both modes with opposite expectations: true is
            // an error here, and false is an error in Parallel.
            if (fileSystem.Path.IsPathFullyQualifiedCustom(archive.Destination))
            {
                invalidValues.Add($"For '{archive.Source}' archive, destination has to relative in Sequential:\n'{archive.Destination}'");
            }

            if (!ValidatorUtils.IsZipConventional(archive.Destination))
            {
                invalidValues.Add($"For '{archive.Source}' archive, destination has to be zip conventional in Sequential:\n'{archive.Destination}'");
            }
        }

        /// <summary>
        /// Parallel mode accepts only a directory as source, so a single-file source is reported
        /// here, and it requires a fully qualified destination.
        /// </summary>
        private static void ValidateParallelArchive(
            Models.Archive archive,
            List<string> invalidValues,
            IFileSystem fileSystem)
        {
            if (!fileSystem.Directory.Exists(archive.Source))
            {
                invalidValues.Add($"For '{archive.Source}' archive, no folder exists on the path:\n'{archive.Source}'\n");
            }

            if (!fileSystem.Path.IsPathFullyQualifiedCustom(archive.Destination))
            {
                invalidValues.Add($"For '{archive.Source}' archive, destination has to be fully qualified in Parallel:\n'{archive.Destination}'");
            }
        }
    }
}
