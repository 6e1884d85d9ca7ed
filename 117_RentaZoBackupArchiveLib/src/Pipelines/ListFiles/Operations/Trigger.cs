/*
 * Reads an archive as a zip stream and records the names of its file entries in the context,
 * logging them and the time taken. Any failure is logged and rethrown as a ListingFilesException,
 * with the original as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.ListFiles.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Pipelines.ListFiles.Operations;

internal class Trigger : IOperation<ListFilesContext>
{
    public void Execute(ListFilesContext context)
    {
        ILogger logger = context.ServiceProvider.GetService<ILogger>();
        IFileSystem fileSystem = context.ServiceProvider.GetService<IFileSystem>();

        logger?.LogInformation("Listing files ...");
        Stopwatch stopwatch = Stopwatch.StartNew();
        try
        {
            Handle(context, logger, fileSystem);
        }
        catch (Exception exception)
        {
            var message = exception.ToString();
            logger?.LogError(exception, message);
            throw new ListingFilesException("Listing files from an archive failed.", exception);
        }

        logger?.LogInformation($"Listing took {stopwatch.Elapsed}");
    }


    private static void Handle(ListFilesContext context,
        ILogger logger, IFileSystem fileSystem)
    {
        var sourcePath = context.ArchivedFilePath;

        // ListFiles is a lazy iterator, so string.Join and the List constructor below each reopen
        // and read the archive.
        IEnumerable<string> results = ListFiles(sourcePath, fileSystem);

        logger?.LogInformation($"Files in archive:");

        var joinedResults = string.Join("\n", results);

        logger?.LogInformation($"{joinedResults}");

        context.Results =
            new List<string>(results);
    }

    private static IEnumerable<string> ListFiles(string sourcePath, IFileSystem fileSystem)
    {
        using FileSystemStream fs =
            fileSystem.FileStream.New(sourcePath, FileMode.Open, FileAccess.Read);

        using var zipInputStream = new ZipInputStream(fs);
        // Entries are read one after another from the stream; directory entries and entries with
        // empty names are skipped.
        while (zipInputStream.GetNextEntry() is { } entry)
        {
            if (entry.IsDirectory || string.IsNullOrEmpty(entry.Name))
            {
                continue;
            }

            // CleanName normalises the stored name. Names matched by HasLz4FileExtension then have
            // their last extension removed by ChangeExtension with null, so "data/log.txt.lz4"
            // would be listed as "data/log.txt" when it matches.
            var file = ZipEntry.CleanName(entry.Name);
            yield return fileSystem.Path.HasLz4FileExtension(file)
                ? fileSystem.Path.ChangeExtension(file, null)
                : file;
        }
    }
}
