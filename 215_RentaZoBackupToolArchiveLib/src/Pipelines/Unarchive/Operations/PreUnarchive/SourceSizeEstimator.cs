/*
 * Fills in each archive's SourceSize and SourceFileNumber before unarchiving by scanning the zip
 * entries that the rule resolvers select. Parallel mode opens one zip per archive at its Source
 * path. Sequential mode opens the single zip at the request Path and lets one resolver map each
 * entry to its archive. Counts are added to the values already on the archives, not reset first.
 */
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.PreUnarchive;

internal class SourceSizeEstimator : IOperation<UnarchiveContext>
{
    public void Execute(UnarchiveContext context)
    {
        var archiveRequest = context.Request.Source;
        var fileSystem = context.ServiceProvider.GetService<IFileSystem>();
        switch (archiveRequest.SourceType)
        {
            case ArchiveMode.Parallel:
            {
                foreach (var archive in archiveRequest.Archives)
                {
                    var ruleResolver = new ParallelArchiveRuleResolver(archive);
                    using var fsIn = fileSystem.FileStream.New(archive.Source, System.IO.FileMode.Open,
                        System.IO.FileAccess.Read);
                    using var zipStream = new ZipInputStream(fsIn);

                    ZipEntry? entry;
                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        var entryFileName = ZipEntry.CleanName(entry.Name);
                        if (ruleResolver.ShouldUnarchive(entryFileName))
                        {
                            archive.SourceSize += GetEntrySize(entry, zipStream);
                            archive.SourceFileNumber++;
                        }
                    }
                }

                break;
            }
            case ArchiveMode.Sequential:
            {
                using var fsIn = fileSystem.FileStream.New(archiveRequest.Path, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read);
                using var zipStream = new ZipInputStream(fsIn);
                var ruleResolver = new SequentialUnarchiveRuleResolver(archiveRequest.Archives);
                ZipEntry? entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    var entryName = ZipEntry.CleanName(entry.Name);
                    // The out parameter names the archive the entry belongs to, so only that
                    // archive's totals grow.
                    if (ruleResolver.ShouldUnarchive(entryName, out var archive))
                    {
                        archive.SourceSize += GetEntrySize(entry, zipStream);
                        archive.SourceFileNumber++;
                    }
                }

                break;
            }
            default:
                // Any mode other than the two handled ones throws before a stream is opened.
                throw new ArgumentOutOfRangeException("SourceType is not a handled value.");
        }
    }

    /// <summary>
    /// Uses the size recorded in the entry header when it is known; a negative Size means unknown,
    /// and then the entry's data is read to the end to count its bytes.
    /// </summary>
    private static long GetEntrySize(ZipEntry entry, ZipInputStream zipStream)
    {
        if (entry.Size >= 0)
        {
            return entry.Size;
        }

        // Example: an entry of unknown size holding 200000 bytes reads 81920, 81920 and 36160
        // bytes, then 0, for a total of 200000; reading consumes the entry, and GetNextEntry then
        // moves past it.
        var buffer = new byte[81920];
        long total = 0;
        int read;
        while ((read = zipStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            total += read;
        }

        return total;
    }
}
