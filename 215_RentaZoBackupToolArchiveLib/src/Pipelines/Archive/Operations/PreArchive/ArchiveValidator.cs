/*
 * Pre-archive check that walks every archive in the request and collects readable error messages
 * instead of throwing, so a caller sees all problems at once. For each output mode it checks that
 * the archive source exists and that its destination has the right form. In every mode it then
 * checks that include, exclude and map sources exist and lie under the archive source, and that
 * map destinations are relative and zip conventional. An empty returned list means the request
 * passed.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Common.OperationUtils;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class ArchiveValidator : IValidator<ArchiveContext>
    {
        public IList<string> Validate(ArchiveContext context)
        {
            var source = context.Request.Source;
            var destination = context.Request.Destination;
            var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();
            var errors = new List<string>();

            // Each archive is checked on its own, and its messages start with its source, so
            // errors from several archives can be told apart in one list.
            foreach (var archive in source.Archives)
            {
                switch (destination.OutputType)
                {
                    // Parallel needs a folder as source and a fully qualified destination, so a
                    // single-file source is reported here.
                    case ArchiveMode.Parallel:
                        if (!fileSystem.Directory.Exists(archive.Source))
                        {
                            errors.Add($"For '{archive.Source}' archive, no folder exists on the path:\n'{archive.Source}'\n");
                        }

                        if (!PathUtils.IsPathFullyQualified(archive.Destination))
                        {
                            errors.Add($"For '{archive.Source}' archive, destination has to be fully qualified in Parallel:\n'{archive.Destination}'");
                        }

                        break;
                    // Sequential accepts a file or a folder, and its destination is an entry name
                    // inside the one output zip, so it must be relative and follow zip naming
                    // rules.
                    case ArchiveMode.Sequential:
                        if (!fileSystem.Directory.Exists(archive.Source) && !fileSystem.File.Exists(archive.Source))
                        {
                            errors.Add($"For '{archive.Source}' archive, no folder or file exists on the path:\n'{archive.Source}'\n");
                        }

                        if (PathUtils.IsPathFullyQualified(archive.Destination))
                        {
                            errors.Add($"For '{archive.Source}' archive, destination has to relative in Sequential:\n'{archive.Destination}'");
                        }

                        if (!ValidatorUtils.IsZipConventional(archive.Destination))
                        {
                            errors.Add($"For '{archive.Source}' archive, destination has to be zip conventional in Sequential:\n'{archive.Destination}'");
                        }
                        break;
                    default:
                        // Any other mode value throws instead of adding a message, which also
                        // stops validation of the remaining archives.
                        throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
                }

                // Each helper result is null-checked before Any(), so a helper that returns null
                // counts as no problems.
                var notExistingIncludedPaths = ValidatorUtils.GetNotExistingPaths(archive.Include, fileSystem);
                if (notExistingIncludedPaths != null && notExistingIncludedPaths.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, directory or file could not be found for included sources:\n" + string.Join("\n", notExistingIncludedPaths));
                }

                var notExistingExcludedPaths = ValidatorUtils.GetNotExistingPaths(archive.Exclude, fileSystem);
                if (notExistingExcludedPaths != null && notExistingExcludedPaths.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, directory or file could not be found for excluded sources:\n" + string.Join("\n", notExistingExcludedPaths));
                }

                // Ancestry and existence are separate checks, so one wrong include or exclude path
                // can appear in two messages.
                var notMatchingIncludedPaths = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Include);
                if (notMatchingIncludedPaths != null && notMatchingIncludedPaths.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, the following included sources are not children of the root path:\n" + string.Join("\n", notMatchingIncludedPaths));
                }

                var notMatchingExcludedPaths = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Exclude);
                if (notMatchingExcludedPaths != null && notMatchingExcludedPaths.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, the following excluded sources are not children of the root path:\n" + string.Join("\n", notMatchingExcludedPaths));
                }

                // Map is optional; when it is null, the null-conditional passes null to the helper
                // instead of an empty list.
                var notMatchingCustomSources = ValidatorUtils.GetNotMatchingPaths(archive.Source, archive.Map?.Select(entry => entry.Source).ToList());
                if (notMatchingCustomSources != null && notMatchingCustomSources.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, the following custom sources are not children of the root path:\n" + string.Join("\n", notMatchingCustomSources));
                }

                var notExistingCustomSources = ValidatorUtils.GetNotExistingPaths(archive.Map?.Select(entry => entry.Source).ToList(), fileSystem);
                if (notExistingCustomSources != null && notExistingCustomSources.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, directory or file could not be found for custom sources:\n" + string.Join("\n", notExistingCustomSources));
                }

                // Map destinations get the same relative and zip checks in both modes, even in
                // Parallel, where the archive destination itself must be fully qualified.
                var notRelativeCustomDestinations = ValidatorUtils.GetNotRelativePaths(archive.Map?.Select(entry => entry.Destination).ToList());
                if (notRelativeCustomDestinations != null && notRelativeCustomDestinations.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, the following custom destinations are not relatives:\n" + string.Join("\n", notRelativeCustomDestinations));
                }

                var notZipConventionalCustomDestinations = ValidatorUtils.GetNotZipConventionalPaths(archive.Map?.Select(entry => entry.Destination).ToList());
                if (notZipConventionalCustomDestinations != null && notZipConventionalCustomDestinations.Any())
                {
                    errors.Add($"For '{archive.Source}' archive, the following custom destinations are not following zip convention:\n" + string.Join("\n", notZipConventionalCustomDestinations));
                }
            }

            // Messages come in archive order, and within each archive in the fixed order of the
            // checks above.
            return errors;
        }
    }
}
