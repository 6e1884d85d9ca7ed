/*
 * Validates an unarchive request and returns every problem as a message instead of stopping at the
 * first. In sequential mode it checks that the single source zip exists. Then, for each archive,
 * it checks the source path by mode and requires a fully qualified destination. Include, exclude
 * and map source paths must be relative and zip conventional, and map destinations must be fully
 * qualified. Null include, exclude or map lists pass, because the helpers return null for them. An
 * unknown SourceType throws instead of adding a message.
 */
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Common.OperationUtils;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;

internal class UnarchiveValidator : IValidator<UnarchiveContext>
{
    public IList<string> Validate(UnarchiveContext context)
    {
        var archiveRequest = context.Request.Source;
        var fileSystem = context.ServiceProvider.GetService<IFileSystem>();
        var errors = new List<string>();

        //source path
        if (archiveRequest.SourceType == ArchiveMode.Sequential && !fileSystem.File.Exists(archiveRequest.Path))
        {
            errors.Add($"Source file is not found:\n{archiveRequest.Path}");
        }

        foreach (var inArchive in archiveRequest.Archives)
        {
            //archive path
            switch (archiveRequest.SourceType)
            {
                case ArchiveMode.Parallel:
                {
                    // In parallel mode each archive's Source is its own zip file, so it must exist
                    // and be fully qualified; one archive can get both messages.
                    if (!fileSystem.File.Exists(inArchive.Source))
                    {
                        errors.Add($"Source file is not found:\n{inArchive.Source}");
                    }

                    if (!inArchive.Source.IsPathFullyQualified())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, source has to be fully qualified in Parallel:\n'{inArchive.Source}'");
                    }

                    break;
                }
                case ArchiveMode.Sequential:
                {
                    // In sequential mode Source is a path inside the shared zip, so it must be
                    // relative and follow zip conventions: "data/logs" passes, while "data\\logs"
                    // or "C:/data" fail.
                    if (inArchive.Source.IsPathFullyQualified())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, source has to relative in Sequential:\n'{inArchive.Source}'");
                    }

                    if (!inArchive.Source.IsZipConventional())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, source has to be zip conventional in Sequential:\n'{inArchive.Source}'");
                    }

                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException("SourceType is not a handled value.");
            }

            //destination
            if (!inArchive.Destination!.IsPathFullyQualified())
            {
                errors.Add(
                    $"For '{inArchive.Source}' archive, destination has to be fully qualified: \n'{inArchive.Destination}'");
            }

            //include exclude
            {
                //fully qualified
                {
                    // GetNotRelativePaths returns the fully qualified entries, and those are the
                    // ones reported here.
                    var notRelativePaths = inArchive.Include.GetNotRelativePaths();
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following included paths are not relatives:\n{string.Join("\n", notRelativePaths)}");
                    }

                    notRelativePaths = inArchive.Exclude.GetNotRelativePaths();
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following excluded paths are not relatives:\n{string.Join("\n", notRelativePaths)}");
                    }

                    //zip conventional paths
                    notRelativePaths = inArchive.Include.GetNotZipConventionalPaths();
                    // The variable is reused; at this point it holds include paths that break zip
                    // conventions, such as "./a" or "a\\b".
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following included paths are not following zip convention:\n{string.Join("\n", notRelativePaths)}");
                    }

                    notRelativePaths = inArchive.Exclude.GetNotZipConventionalPaths();
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following excluded paths are not following zip convention:\n{string.Join("\n", notRelativePaths)}");
                    }
                }
            }

            //map
            {
                //fully qualified
                {
                    // The null-conditional applies to the whole chain, so a missing map yields
                    // null and skips the check; otherwise each entry's Source is projected before
                    // filtering.
                    var notRelativePaths = inArchive.Map?.Select(entry => entry.Source).ToList().GetNotRelativePaths();
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following custom sources are not relatives:\n{string.Join("\n", notRelativePaths)}");
                    }

                    //zip conventional
                    notRelativePaths = inArchive.Map?.Select(entry => entry.Source).ToList()
                        .GetNotZipConventionalPaths();
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following custom source are not following zip convention:\n{string.Join("\n", notRelativePaths)}");
                    }

                    //relative
                    notRelativePaths =
                        inArchive.Map?.Select(entry => entry.Destination).ToList().GetRelativePaths();
                    // Here the list holds relative map destinations, which are reported because
                    // custom destinations must be fully qualified.
                    if (notRelativePaths is not null && notRelativePaths.Any())
                    {
                        errors.Add(
                            $"For '{inArchive.Source}' archive, the following custom destination are not fully qualified:\n{string.Join("\n", notRelativePaths)}");
                    }
                }
            }
        }

        // An empty list means the request passed every check.
        return errors;
    }
}
