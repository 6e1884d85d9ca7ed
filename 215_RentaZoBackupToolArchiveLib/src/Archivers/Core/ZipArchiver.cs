/*
 * Streams files from disk into a ZipOutputStream and zip entries back onto disk, with all file
 * access going through the injected IFileSystem. The rule resolver passed to each call decides
 * which paths take part and turns them into entry names or destination paths, so this class only
 * moves bytes. Every file goes through a started event, then the transfer, then an ended event. If
 * the transfer throws, a failed event is raised and the exception is rethrown, so no ended event
 * follows. Compressible files are either LZ4-encoded inside a stored entry with a ".lz4" suffix or
 * deflated, and everything else is stored; on extraction that suffix picks the decoding path.
 */
using System.Diagnostics;
using System.IO.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using ArchiveRequest = RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;
using K4os.Compression.LZ4;
using K4os.Compression.LZ4.Streams;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Utils;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;

/// <summary>
/// Archiver to zip files.
/// </summary>
internal class ZipArchiver : Archiver
{
    
    public ZipArchiver(IFileSystem fileSystem) : base(fileSystem)
    {
    }

    public override void Archive(
        Archive archive,
        ZipOutputStream zipOutputStream,
        ArchiveRequest.CompressionSettings compressionSettings,
        IArchiveRuleResolver ruleResolver
    )
    {
        // The whole list of item names is built up front, and each name is then filtered by the
        // resolver before any entry is created.
        List<string> itemNamesToCompress = PathUtils.EnumerateItemNames(archive.Source, FileSystem);
        foreach (string itemName in itemNamesToCompress)
        {
            if (!ruleResolver.ShouldArchive(itemName)) continue;
            
            string entryName = ruleResolver.CreateEntryName(itemName);
            
            HandleArchiveFile(
                itemName,
                zipOutputStream,
                entryName,
                archive.Compress,
                compressionSettings
            );
        }
    }

    private void HandleArchiveFile(
        
        string filePath,
        ZipOutputStream zipOutputStream,
        string entryName,
        bool shouldCompress,
        ArchiveRequest.CompressionSettings compressionSettings
    )
    {
        // IsUnicodeText sets the zip UTF-8 name flag, so non-ASCII entry names survive the round
        // trip.
        ZipEntry zipEntry = new(entryName)
        {
            IsUnicodeText = true
        };

        // SharpZipLib treats a name ending in a separator as a directory, so such items produce no
        // entry and raise no events.
        if (zipEntry.IsDirectory) return;

        // start measure time and size
        Stopwatch stopwatch = Stopwatch.StartNew();

        OnFileProcessingStarted(
            new FileProcessingStartedEventArgs
            {
                Filename = filePath
            }
        );

        try
        {
            DoArchiveFile(filePath, zipOutputStream, zipEntry, shouldCompress, compressionSettings);
        }
        catch (Exception e)
        {
            OnFileProcessingFailed(
                new FileProcessingFailedEventArgs()
                {
                    Filename = filePath,
                    ThrownException = e
                }
            );
            throw;
        }

        OnFileProcessingEnded(
            new FileProcessingEndedEventArgs
            {
                Filename = filePath,
                Duration = stopwatch.Elapsed,
                Filesize = FileSystem.FileInfo.New(filePath).Length
            }
        );
    }

    private void DoArchiveFile(
        string filePath,
        ZipOutputStream zipOutputStream,
        ZipEntry zipEntry,
        bool shouldCompress,
        ArchiveRequest.CompressionSettings compressionSettings
    )
    {
        // Both conditions must hold: the extension is not listed in IncompressibleExtensions, and
        // the archive asks for compression. Otherwise the file is stored as is.
        if (PathUtils.IsCompressible(filePath, compressionSettings.IncompressibleExtensions) && shouldCompress)
        {
            if (compressionSettings.Type == CompressionType.Lz4)
            {
                // The prepared entry is replaced by one named with a ".lz4" suffix, so
                // "logs/a.log" becomes "logs/a.log.lz4". It uses Stored because the bytes are
                // already LZ4-compressed. Level is cast straight to LZ4Level, so the setting must
                // be a valid value of that enum.
                AddFileToLZ4Stream(
                    filePath,
                    zipOutputStream,
                    new ZipEntry(zipEntry.Name + ".lz4")
                    {
                        IsUnicodeText = true,
                        CompressionMethod = CompressionMethod.Stored
                    },
                    compressionSettings.Level
                );
            }
            else
            {
                zipEntry.CompressionMethod = CompressionMethod.Deflated;
                AddFileToZipStream(filePath, zipOutputStream, zipEntry);
            }
        }
        else
        {
            zipEntry.CompressionMethod = CompressionMethod.Stored;
            AddFileToZipStream(filePath, zipOutputStream, zipEntry);
        }

        // By this point the LZ4 encoder has been disposed and has flushed its final block, so
        // CloseEntry finishes an entry whose data is complete.
        zipOutputStream.CloseEntry();
    }

    private void AddFileToLZ4Stream(
        string filePath,
        ZipOutputStream zipOutputStream,
        ZipEntry zipEntry,
        int compressionLevel
    )
    {
        using LZ4EncoderStream lz4EncoderStream = LZ4Stream.Encode(
            zipOutputStream,
            (LZ4Level)compressionLevel,
            leaveOpen: true
        );
        
        using Stream fileStream = FileSystem.FileStream.New(filePath, FileMode.Open, FileAccess.Read);
        // PutNextEntry must come before the copy, so the encoded bytes land in this entry. The
        // encoder was opened with leaveOpen so that disposing it does not close the shared zip
        // stream.
        zipOutputStream.PutNextEntry(zipEntry);
        fileStream.CopyTo(lz4EncoderStream);
    }

    private void AddFileToZipStream(string filePath, ZipOutputStream zipOutputStream, ZipEntry zipEntry)
    {
        using Stream fileStream = FileSystem.FileStream.New(filePath, FileMode.Open, FileAccess.Read);
        // The entry is opened before copying. The ZipOutputStream then applies the Deflated or
        // Stored method that DoArchiveFile has already set.
        zipOutputStream.PutNextEntry(zipEntry);
        fileStream.CopyTo(zipOutputStream);
    }

    public override void Unarchive(
        ZipInputStream zipInputStream,
        IUnarchiveRuleResolver ruleResolver
    )
    {
        ZipEntry entry;

        // Entries are read strictly in order until GetNextEntry returns null. Any unread data of a
        // skipped entry is passed over when the next entry is requested.
        while ((entry = zipInputStream.GetNextEntry()) is not null)
        {
            if (entry.IsDirectory) continue;
            
            // is needed for linux separator handling
            string entryName = ZipEntry.CleanName(entry.Name);

            if (!ruleResolver.ShouldUnarchive(entryName)) continue;

            string outputPath = ruleResolver.CreateDestinationPath(entryName);
            
            // entry.Size is the stored size. For ".lz4" entries that is the LZ4 payload size, and
            // SharpZipLib reports -1 when the local header does not carry it.
            HandleUnarchive(zipInputStream, entryName, entry.Size, outputPath);
        }
    }

    private void HandleUnarchive(
        ZipInputStream zipInputStream,
        string entryName,
        long entrySize,
        string destinationPath
    )
    {
        // start measure time and size
        Stopwatch stopwatch = Stopwatch.StartNew();
        OnFileProcessingStarted(
            new FileProcessingStartedEventArgs
            {
                Filename = entryName
            }
        );

        try
        {
            // extract file
            ExtractEntry(zipInputStream, entryName, destinationPath);
        }
        catch (Exception e)
        {
            OnFileProcessingFailed(
                new FileProcessingFailedEventArgs()
                {
                    Filename = entryName,
                    ThrownException = e,
                }
            );
            throw;
        }

        // Unlike the started and failed events, which name the entry, this event reports the
        // destination path.
        OnFileProcessingEnded(
            new FileProcessingEndedEventArgs
            {
                Filename = destinationPath,
                Duration = stopwatch.Elapsed,
                Filesize = entrySize
            }
        );
    }

    private void ExtractEntry(ZipInputStream zipInputStream, string entryName, string outputPath)
    {
        // The parent directory is created first, and this is a no-op when it already exists.
        FileSystem.Directory.CreateDirectory(FileSystem.Path.GetDirectoryName(outputPath));

        // The choice rests on the entry name. The resolvers strip ".lz4" before building the
        // output path, so cutting the extension again only changes paths that still end in it.
        if (PathUtils.IsLz4Compressed(entryName))
        {
            string cutLz4ExtensionPath = RuleResolverUtils.CutLz4ExtensionIfExist(outputPath);

            using Stream fileToWriteStream = FileSystem.File.Create(cutLz4ExtensionPath);
            using LZ4DecoderStream inputStream = LZ4Stream.Decode(
                zipInputStream,
                null,
                leaveOpen: true,
                interactive: false
            );

            // The decoder leaves the zip stream open for the next entry and reads only the current
            // entry's data.
            inputStream.CopyTo(fileToWriteStream);
        }
        else
        {
            using Stream fileToWriteStream = FileSystem.File.Create(outputPath);
            // ZipInputStream returns only the current entry's decompressed bytes, so the copy ends
            // at the entry boundary.
            zipInputStream.CopyTo(fileToWriteStream);
        }
    }
}
