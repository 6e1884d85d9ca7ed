/*
 * Lists the file names stored in a zip archive and places them on the context. Execute times and
 * logs the run, and any exception is logged and rethrown as ListingFilesException. ListFiles
 * yields entries lazily, so the archive is actually read while Handle logs and collects the names,
 * which keeps reading errors inside the try block.
 */
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles.Exceptions;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles.Operations;

internal class Trigger : IOperation<ListFilesContext>
{
    public void Execute(ListFilesContext context)
    {
        var logger = context.ServiceProvider.GetService<Microsoft.Extensions.Logging.ILogger>();
        logger?.LogInformation("Listing files ...");

        var stopwatch = Stopwatch.StartNew();
        try
        {
            Handle(context, logger);
        }
        catch (Exception e)
        {
            logger?.LogError(e, e.ToString());
            throw new ListingFilesException("Listing files from an archive failed.", e);
        }

        logger?.LogInformation($"Listing took {stopwatch.Elapsed}");
    }

    private static void Handle(ListFilesContext context, Microsoft.Extensions.Logging.ILogger? logger)
    {
        var archivedFilePath = context.ArchivedFilePath;
        var filesInArchive = ListFiles(archivedFilePath);
        logger?.LogInformation("Files in archive:");
        // string.Join and ToList each enumerate the lazy sequence, so the archive file is opened
        // and read twice.
        logger?.LogInformation(string.Join("\n", filesInArchive));
        context.Results = filesInArchive.ToList();
    }

    private static IEnumerable<string> ListFiles(string sourcePath)
    {
        using var zipInputStream = new ZipInputStream(new FileStream(sourcePath, FileMode.Open, FileAccess.Read));
        ZipEntry? entry;

        while ((entry = zipInputStream.GetNextEntry()) != null)
        {
            if (!entry.IsDirectory
                && !string.IsNullOrEmpty(entry.Name))
            {
                var entryFileName = ZipEntry.CleanName(entry.Name);
                // CleanName normalizes the entry name; when IsLz4Compressed reports true, the last
                // extension is dropped, so "dir/a.txt.lz4" is listed as "dir/a.txt".
                yield return entryFileName.IsLz4Compressed() ? Path.ChangeExtension(entryFileName, null) : entryFileName;
            }
        }
    }
}
