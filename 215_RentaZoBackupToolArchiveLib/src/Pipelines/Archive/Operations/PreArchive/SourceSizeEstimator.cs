/*
 * Pre-archive step that fills in each archive's SourceFileNumber and SourceSize. For a folder
 * source it enumerates the items under it and counts only those the mode's rule resolver would
 * archive. For a single file it records one file and that file's length.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class SourceSizeEstimator : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            var destination = context.Request.Destination;
            var archives = context.Request.Source.Archives;
            var fileSystem = context.ServiceProvider.GetService<System.IO.Abstractions.IFileSystem>();

            foreach (var archive in archives)
            {
                // Parallel and Sequential use different resolvers, so the same folder can give
                // different totals depending on the mode.
                IArchiveRuleResolver ruleResolver;
                switch (destination.OutputType)
                {
                    case ArchiveMode.Parallel:
                        ruleResolver = new ParallelArchiveRuleResolver(archive);
                        break;
                    case ArchiveMode.Sequential:
                        ruleResolver = new SequentialArchiveRuleResolver(archive);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
                }

                if (fileSystem.Directory.Exists(archive.Source))
                {
                    foreach (var item in PathUtils.EnumerateItemsFromDirectory(archive.Source, fileSystem))
                    {
                        if (ruleResolver.ShouldArchive(item.FullName))
                        {
                            // Totals are added to whatever the archive already holds, while the
                            // single-file branch below overwrites them instead.
                            archive.SourceSize += item.Length;
                            archive.SourceFileNumber += 1;
                        }
                    }
                }
                else if (fileSystem.File.Exists(archive.Source))
                {
                    archive.SourceFileNumber = 1;
                    archive.SourceSize = fileSystem.FileInfo.New(archive.Source).Length;
                }
                else
                {
                    // A source that is neither a folder nor a file stops the whole step with an
                    // exception.
                    throw new ArgumentException("Source should a directory or file.");
                }
            }
        }
    }
}
