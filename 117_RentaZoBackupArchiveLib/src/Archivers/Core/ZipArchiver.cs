/*
 * Writes files from a source tree into a zip stream and extracts zip entries back to disk. Each
 * file is stored as-is, deflated, or LZ4-encoded inside a stored entry. Archive asks the rule
 * resolver which items to take and how to name each entry, then HandleArchiveFile wraps
 * DoArchiveFile with the started, failed and ended events. Unarchive mirrors this through
 * CreateDestinationPath, HandleUnarchive and ExtractEntry. An LZ4 entry's name gains a .lz4
 * suffix, and extraction uses that suffix to decode it. A failure raises the failed event and is
 * rethrown, which stops the loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using ICSharpCode.SharpZipLib.Zip;
using ArchiveRequest = RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using K4os.Compression.LZ4;
using K4os.Compression.LZ4.Streams;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    internal class ZipArchiver : Archiver
    {
        public ZipArchiver(IFileSystem fileSystem) : base(fileSystem)
        {
        }

        public override void Archive(Archive archive, ZipOutputStream zipOutputStream,
            ArchiveRequest.CompressionSettings compressionSettings, IArchiveRuleResolver ruleResolver)
        {
            var tmpSource = archive.Source;

            var filesAndDirectories = fileSystem.Directory.EnumerateItemNames(tmpSource, fileSystem.File);

            foreach (var filePath in filesAndDirectories)
            {
                if (ruleResolver.ShouldArchive(filePath))
                {
                    var entryName = ruleResolver.CreateEntryName(filePath);
                    HandleArchiveFile(filePath, zipOutputStream, entryName, archive.Compress, compressionSettings);
                }
            }
        }

        private void HandleArchiveFile(string filePath,
            ZipOutputStream zipOutputStream,
            string entryName,
            bool shouldCompress,
            ArchiveRequest.CompressionSettings compressionSettings)
        {
            var zipEntry = new ZipEntry(entryName)
            {
                IsUnicodeText = true
            };

            // ZipEntry treats a name ending in a slash as a directory. Such items return before
            // any event fires, so no directory entries are written.
            if (zipEntry.IsDirectory)
            {
                return;
            }

            var stopwatch = Stopwatch.StartNew();

            OnFileProcessingStarted(new FileProcessingStartedEventArgs
            {
                Filename = filePath
            });
            try
            {
                DoArchiveFile(filePath, zipOutputStream, zipEntry, shouldCompress, compressionSettings);
            }
            catch (Exception exception)
            {
                OnFileProcessingFailed(new FileProcessingFailedEventArgs
                {
                    Filename = filePath,
                    ThrownException = exception
                });
                // The rethrow keeps the original stack trace and leaves Archive's loop, so later
                // files are not written.
                throw;
            }

            // Filesize is read from the source file after writing, so it is the size on disk, not
            // the number of bytes stored in the zip.
            OnFileProcessingEnded(new FileProcessingEndedEventArgs
            {
                Filename = filePath,
                Duration = stopwatch.Elapsed,
                Filesize = fileSystem.FileInfo.New(filePath).Length
            });
        }

        private void DoArchiveFile(string filePath,
            ZipOutputStream zipOutputStream,
            ZipEntry zipEntry,
            bool shouldCompress,
            ArchiveRequest.CompressionSettings compressionSettings)
        {
            // Compression happens only when the archive's Compress flag is set and IsCompressible
            // accepts the path against IncompressibleExtensions; otherwise the bytes are stored
            // unchanged.
            if (fileSystem.Path.IsCompressible(filePath, compressionSettings.IncompressibleExtensions)
                && shouldCompress)
            {
                if (compressionSettings.Type == CompressionType.Lz4)
                {
                    // This branch builds a fresh entry from the name plus .lz4 and marks it
                    // Stored, because its data is already LZ4-encoded; zipEntry contributes only
                    // its name.
                    var lz4Entry = new ZipEntry(zipEntry.Name + ".lz4")
                    {
                        IsUnicodeText = true,
                        CompressionMethod = CompressionMethod.Stored
                    };

                    AddFileToLZ4Stream(filePath, zipOutputStream, lz4Entry, compressionSettings.Level);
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

            // CloseEntry runs only after the helpers have disposed their streams, so in the LZ4
            // case the encoder has written its final bytes into the entry first.
            zipOutputStream.CloseEntry();
        }

        /// <summary>
        /// The encoder is created with leaveOpen set to true, so disposing it does not close the
        /// shared zip stream, which CloseEntry and later entries still need.
        /// </summary>
        private void AddFileToLZ4Stream(string filePath, ZipOutputStream zipOutputStream, ZipEntry zipEntry, int compressionLevel)
        {
            // Convert the compression level to LZ4Level
            var lz4Level = compressionLevel.ToLz4Level();

            // Create an LZ4 stream that compresses into the ZipOutputStream
            using (var lz4Stream = LZ4Stream.Encode(zipOutputStream, lz4Level, 0, true))
            {
                // The source file is opened before PutNextEntry, so a missing or locked file
                // throws before this entry's header is written.
                using (Stream s = fileSystem.FileStream.New(filePath, FileMode.Open, FileAccess.Read))
                {
                    // Start a new entry in the zip file
                    zipOutputStream.PutNextEntry(zipEntry);

                    // Copy data from the input stream to the LZ4 stream (which then writes to the ZipOutputStream)
                    s.CopyTo(lz4Stream);
                }
            }
        }

        private void AddFileToZipStream(string filePath, ZipOutputStream zipOutputStream, ZipEntry zipEntry)
        {
            using (Stream s = fileSystem.FileStream.New(filePath, FileMode.Open, FileAccess.Read))
            {
                zipOutputStream.PutNextEntry(zipEntry);
                s.CopyTo(zipOutputStream);
            }
        }

        public override void Unarchive(ZipInputStream zipInputStream, IUnarchiveRuleResolver ruleResolver)
        {
            ZipEntry entry;
            // GetNextEntry moves past any unread data of the previous entry, so rejected entries
            // need no explicit draining.
            while ((entry = zipInputStream.GetNextEntry()) != null)
            {
                if (entry.IsDirectory)
                {
                    continue;
                }

                // CleanName normalizes the stored name, for example turning backslashes into
                // forward slashes, so the resolvers see one path form.
                var entryName = ZipEntry.CleanName(entry.Name);

                if (ruleResolver.ShouldUnarchived(entryName))
                {
                    var destinationPath = ruleResolver.CreateDestinationPath(entryName);
                    HandleUnarchive(zipInputStream, entryName, entry.Size, destinationPath);
                }
            }
        }

        private void HandleUnarchive(ZipInputStream zipInputStream, string entryName, long entrySize, string destinationPath)
        {
            var stopwatch = Stopwatch.StartNew();

            OnFileProcessingStarted(new FileProcessingStartedEventArgs
            {
                Filename = entryName
            });
            try
            {
                ExtractEntry(zipInputStream, entryName, destinationPath);
            }
            catch (Exception exception)
            {
                OnFileProcessingFailed(new FileProcessingFailedEventArgs
                {
                    Filename = entryName,
                    ThrownException = exception
                });
                throw;
            }

            // The ended event names the destination path, while the started and failed events name
            // the entry. Filesize is the entry's recorded size, which for a .lz4 entry is the
            // length of the LZ4 data, not of the restored file.
            OnFileProcessingEnded(new FileProcessingEndedEventArgs
            {
                Filename = destinationPath,
                Duration = stopwatch.Elapsed,
                Filesize = entrySize
            });
        }

        private void ExtractEntry(ZipInputStream zipInputStream, string entryName, string outputPath)
        {
            var destinationDirectory = fileSystem.Path.GetDirectoryName(outputPath);
            fileSystem.Directory.CreateDirectory(destinationDirectory);

            // entryName still ends in .lz4 here, because the resolvers strip the suffix only from
            // their own copies, so this test reflects how the entry was stored.
            if (fileSystem.Path.HasLz4FileExtension(entryName))
            {
                var outputPathWithoutLz4 = fileSystem.Path.RemoveLz4FileExtension(outputPath);

                // The decoder is opened with leaveOpen set to true, so disposing it leaves
                // zipInputStream usable for the next GetNextEntry.
                using (var outputStream = fileSystem.File.Create(outputPathWithoutLz4))
                using (var lz4Stream = LZ4Stream.Decode(zipInputStream, null, true, false))
                {
                    lz4Stream.CopyTo(outputStream);
                }
            } 
            else
            {
                using (var outputStream = fileSystem.File.Create(outputPath))
                {
                    zipInputStream.CopyTo(outputStream);
                }
            }
        }
    }
}
