/*
 * Checks an unarchive request and collects every problem as a message instead of stopping at the
 * first. It checks the Sequential source file first. Then, for each archive, it applies the
 * mode-specific source rules, followed by shared rules for the destination, the include and
 * exclude lists, and the custom map entries. The returned list is read-only, and an empty list
 * means the request passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.OperationUtils;
using Microsoft.Extensions.DependencyInjection;
using Environment = System.Environment;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;

internal class UnarchiveValidator : IValidator<UnarchiveContext>
{
    public IReadOnlyCollection<string> Validate(UnarchiveContext context)
    {
        Source source = context.Request.Source;
        var serviceProvider = context.ServiceProvider;
        var fileSystem = serviceProvider.GetService<System.IO.Abstractions.IFileSystem>();
        var invalidValues = new List<string>();

        // In Sequential mode the archives are read against the one file at source.Path, so that
        // file must exist; this check runs once, not per archive.
        if (source.ArchiveType == Models.ArchiveMode.Sequential &&
            !fileSystem.File.Exists(source.Path))
        {
            invalidValues.Add("Source file is not found:" + Environment.NewLine + source.Path);
        }

        // With no archives, only the check above runs, and the result is either empty or holds
        // that single message.
        foreach (var archive in source.Archives)
        {
            switch (source.ArchiveType)
            {
                case Models.ArchiveMode.Parallel:
                    ValidateParallelArchive(archive, invalidValues, fileSystem);
                    break;
                case Models.ArchiveMode.Sequential:
                    ValidateSequentialArchive(archive, invalidValues, fileSystem);
                    break;
                // An unhandled ArchiveType throws at once instead of being reported, and does so
                // only when at least one archive is present.
                default:
                    throw new ArgumentOutOfRangeException("ArchiveType is not a handled value.");
            }

            // Extraction targets must be fully qualified in every mode.
            if (!fileSystem.Path.IsPathFullyQualifiedCustom(archive.Destination))
            {
                invalidValues.Add($"For '{archive.Source}' archive, destination has to be fully qualified: " +
                                  $"\n'{archive.Destination}'");
            }

            // The include and exclude results are null-checked because the utilities return null
            // for a null list. Null entries inside a list are skipped, so they produce no message.
            var notRelativeIncludedPaths =
                ValidatorUtils.GetNotRelativePaths(archive.Include, fileSystem);
            if (notRelativeIncludedPaths != null && notRelativeIncludedPaths.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following included paths are not relatives:\n" +
                    $"{string.Join("\n", notRelativeIncludedPaths)}");

            var notRelativeExcludedPaths =
                ValidatorUtils.GetNotRelativePaths(archive.Exclude, fileSystem);
            if (notRelativeExcludedPaths != null && notRelativeExcludedPaths.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following excluded paths are not relatives:\n" +
                    $"{string.Join("\n", notRelativeExcludedPaths)}");

            // Patterns must also be zip conventional: "logs/app" is accepted, while "logs\\app" or
            // "./logs" is reported.
            var notZipConventionalIncludedPaths =
                ValidatorUtils.GetNotZipConventionalPaths(archive.Include);
            if (notZipConventionalIncludedPaths != null && notZipConventionalIncludedPaths.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following included paths are not following zip convention:\n" +
                    $"{string.Join("\n", notZipConventionalIncludedPaths)}");

            var notZipConventionalExcludedPaths =
                ValidatorUtils.GetNotZipConventionalPaths(archive.Exclude);
            if (notZipConventionalExcludedPaths != null && notZipConventionalExcludedPaths.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following excluded paths are not following zip convention:\n" +
                    $"{string.Join("\n", notZipConventionalExcludedPaths)}");

            // Custom map sources get the same relative and zip-convention checks as include paths;
            // a null Map gives a null list, which skips both checks.
            List<string> sourcesOfCustomMap = archive.Map?.Select(entry => entry.Source).ToList();

            var notRelativeCustomSource = ValidatorUtils.GetNotRelativePaths(sourcesOfCustomMap, fileSystem);
            if (notRelativeCustomSource != null && notRelativeCustomSource.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following custom sources are not relatives:\n" +
                    $"{string.Join("\n", notRelativeCustomSource)}");

            var notRelativeCustomSourceZipConvention =
                ValidatorUtils.GetNotZipConventionalPaths(sourcesOfCustomMap);
            if (notRelativeCustomSourceZipConvention != null &&
                notRelativeCustomSourceZipConvention.Any())
                invalidValues.Add($"For '{archive.Source}' archive, the following custom " +
                                  $"source are not following zip convention:" +
                                  $"\n{string.Join("\n", notRelativeCustomSourceZipConvention)}");

            // Map destinations, by contrast, must be fully qualified, so GetRelativePaths reports
            // the ones that are not.
            List<string> destinationsOfCustomMap = archive.Map?.Select(entry => entry.Destination).ToList();

            var notFullyQualifiedCustomDestination =
                ValidatorUtils.GetRelativePaths(destinationsOfCustomMap, fileSystem);
            if (notFullyQualifiedCustomDestination != null && notFullyQualifiedCustomDestination.Any())
                invalidValues.Add(
                    $"For '{archive.Source}' archive, the following custom destination are not fully qualified:" +
                    $"\n{string.Join("\n", notFullyQualifiedCustomDestination)}");
        }

        return invalidValues.AsReadOnly();
    }

    /// <summary>
    /// In Sequential mode each archive source must be relative and zip conventional: "db/data"
    /// passes, while "db\data" is reported by the zip-convention check.
    /// </summary>
    private static void ValidateSequentialArchive(Models.Archive archive, List<string> invalidValues,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (fileSystem.Path.IsPathFullyQualifiedCustom(archive.Source))
        {
            invalidValues.Add($"For '{archive.Source}' archive, source has to relative in Sequential:" +
                              $"\n'{archive.Source}'");
        }

        if (!ValidatorUtils.IsZipConventional(archive.Source))
        {
            invalidValues.Add($"For '{archive.Source}' archive, source has to be zip conventional in Sequential:" +
                              $"\n'{archive.Source}'");
        }
    }

    /// <summary>
    /// In Parallel mode each archive source is its own file, which must exist and be given as a
    /// fully qualified path. Both checks always run, so a missing relative path produces two
    /// messages.
    /// </summary>
    private static void ValidateParallelArchive(Models.Archive archive, List<string> invalidValues,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (!fileSystem.File.Exists(archive.Source))
        {
            invalidValues.Add("Source file is not found:" + Environment.NewLine + archive.Source);
        }

        if (!fileSystem.Path.IsPathFullyQualifiedCustom(archive.Source))
        {
            invalidValues.Add($"For '{archive.Source}' archive, source has to be fully qualified in Parallel:" +
                              $"\n'{archive.Source}'");
        }
    }
}
