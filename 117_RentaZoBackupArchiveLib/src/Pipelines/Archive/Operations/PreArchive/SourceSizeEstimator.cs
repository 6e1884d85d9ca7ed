/*
 * Measures how much each archive would pack before archiving starts. For a directory source, a
 * rule resolver chosen by the output mode decides which files count, and the sizes and count of
 * those files are added onto the archive. A file source counts as one file of its own length, and
 * a source that is neither raises an exception. ArchiveTrigger sums these sizes for its start
 * event.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.PreArchive
{
    internal class SourceSizeEstimator : IOperation<ArchiveContext>
    {
        public void Execute(ArchiveContext context)
        {
            Destination destination = context.Request.Destination;
            List<Models.Archive> archives = context.Request.Source.Archives;
            IFileSystem? fileSystem = context.ServiceProvider.GetService<IFileSystem>();

            foreach (Models.Archive archive in archives)
            {
                IArchiveRuleResolver ruleResolver;
                switch (destination.OutputType)
                {
                    case ArchiveMode.Parallel:
                        ruleResolver = new ParallelArchiveRuleResolver(archive, fileSystem);
                        break;
                    case ArchiveMode.Sequential:
                        ruleResolver = new SequentialArchiveRuleResolver(archive, fileSystem);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("OutputType is not a handled value.");
                }

                // Directory is checked before file, so a path that exists as a directory is always
                // measured by enumeration.
                if (fileSystem.Directory.Exists(archive.Source))
                {
                    QuerySizeOfDirectory(archive, fileSystem, ruleResolver);
                }
                else if (fileSystem.File.Exists(archive.Source))
                {
                    // A single-file source is counted without asking the rule resolver, and it
                    // assigns rather than adds to the totals.
                    archive.SourceFileNumber = 1;
                    archive.SourceSize = fileSystem.FileInfo.New(archive.Source).Length;
                }
                else
                {
                    throw new ArgumentException("Source should a directory or file.");
                }
            }
        }

        /// <summary>
        /// Adds onto the archive's current SourceSize and SourceFileNumber without resetting them,
        /// so running the estimate twice on the same request doubles both. For example, two
        /// accepted files of 100 and 250 bytes add 350 to the size and 2 to the count.
        /// </summary>
        private void QuerySizeOfDirectory(Models.Archive archive, IFileSystem filesystem, IArchiveRuleResolver resolver)
        {
            IEnumerable<IFileInfo> enumerateItemsFromDirectory = filesystem.DirectoryInfo.EnumerateItemsFromDirectory(archive.Source);
            foreach (IFileInfo file in enumerateItemsFromDirectory)
            {
                if (resolver.ShouldArchive(file.FullName))
                {
                    archive.SourceSize += file.Length;
                    archive.SourceFileNumber++;
                }
            }
        }
    }
}
