/*
 * Builds ZIP archives from a directory, a single file or a list of files, and extracts archives
 * while keeping every written path inside the destination folder. Each writer first asks
 * ShouldUseZip64 whether the archive needs Zip64, then puts one entry per file and copies its
 * bytes. CompressDirectory also reports running byte progress through RecalculateProgressStatus.
 * Extraction resolves each entry name with CombineWithoutParentTraversal and writes it through
 * ExtractOneEntryFromZipWithProgress. File access falls back to LongPathFile when the normal API
 * raises PathTooLongException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.Linq;
using System.IO.Abstractions;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using Microsoft.Experimental.IO;

namespace RentaZo.Utils.Zip
{
    public static class ZipIOHelper
    {
        private const int ZipEntryFlags = 6;

        public static IFileSystem FileSystem => BridarixUtilsFileSystem.Default;

        public static void CompressDirectory(string folderPath, string destinationFile, int? compressionLevel = null,
            Func<string, bool> skipFiles = null, bool useUnicode = true, bool needDirectorySeparatorCharChange = false, 
            RecalculateProgressStatus recalculateProgress = null)
        {
            // This using is what closes the file, because the stream overload sets IsStreamOwner
            // false before its ZipOutputStream is disposed.
            using var ds = FileSystem.File.Create(destinationFile);
            CompressDirectory(folderPath, ds, compressionLevel, skipFiles, useUnicode, needDirectorySeparatorCharChange, 
                recalculateProgress);
        }

        public static void CompressDirectory(string folderPath, Stream destinationStream, int? compressionLevel = null,
            Func<string, bool> skipFiles = null, bool useUnicode = true, bool needDirectorySeparatorCharChange = false, 
            RecalculateProgressStatus recalculateProgress = null)
        {
            // The total counts every file, including those that skipFiles later excludes.
            var directorySize = GetDirectorySize(folderPath);
            double progressedDirectorySize = 0;
            char separator = FileSystem.Path.DirectorySeparatorChar;
            using var s = new ZipOutputStream(destinationStream);
            var files = FileSystem.DirectoryInfo.New(folderPath).GetFiles("*", SearchOption.AllDirectories);
            s.UseZip64 = ShouldUseZip64(files.Select(f => f.FullName));
            if (compressionLevel != null)
            {
                s.SetLevel(compressionLevel.Value);
            }
            foreach (var file in files)
            {
                // skipFiles sees only the bare file name, not the relative path.
                if (skipFiles != null && skipFiles(file.Name))
                {
                    continue;
                }

                var fullName = file.FullName;
                // Entry names are paths relative to folderPath. With folderPath "C:\src",
                // "C:\src\a\b.txt" becomes "a\b.txt", or "a/b.txt" when
                // needDirectorySeparatorCharChange is set. folderPath needs the same form as
                // FullName and no trailing separator; otherwise the prefix is not removed.
                var entryName = fullName.Replace(folderPath + separator, "");
                if (needDirectorySeparatorCharChange)
                {
                    entryName = entryName.Replace(separator, '/');
                }

                var entry = new ZipEntry(entryName)
                {
                    Flags = ZipEntryFlags,
                    IsUnicodeText = useUnicode
                };
                var progressedFileLength = AddEntryToDirectory(s, entry, fullName);
                progressedDirectorySize += progressedFileLength;
                // Called after each file with the bytes done so far first and the directory total
                // second.
                recalculateProgress?.Invoke(progressedDirectorySize, directorySize);
            }

            s.Finish();
            // Cleared after Finish so that disposing s at the end of the method leaves
            // destinationStream open for the caller.
            s.IsStreamOwner = false;
        }

        // see https://github.com/icsharpcode/SharpZipLib/wiki/Zip-Samples#how-to-use-zip64-and-sharpziplib
        // SharpZipLib will report exceptions if we do not use Zip64 for files larger or equal to 4 GB
        internal static long MaxEntrySize = 4L * 1024L * 1024L * 1024L;

        /// <summary>
        /// Returns On as soon as any existing file in paths is at least MaxEntrySize bytes. Paths
        /// that are not files, such as ZipHelper's "/"-terminated directory markers, count as
        /// small.
        /// </summary>
        internal static UseZip64 ShouldUseZip64(IEnumerable<string> paths)
        {
            bool isFileTooBig(string path)
            {
                return FileSystem.File.Exists(path) && FileSystem.FileInfo.New(path).Length >= MaxEntrySize;
            }

            return paths.Any(isFileTooBig) ? UseZip64.On : UseZip64.Off;
        }

        /// <summary>
        /// Sums the lengths of all files below directory and returns 0 when the directory does not
        /// exist.
        /// </summary>
        private static double GetDirectorySize(string directory)
        {
            double length = 0;
            if (FileSystem.Directory.Exists(directory))
            {
                var files = FileSystem.DirectoryInfo.New(directory).GetFiles("*", System.IO.SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    length += file.Length;
                }
            }

            return length;
        }

        private static double AddEntryToDirectory(ZipOutputStream zos, ZipEntry entry, string fullName)
        {
            // The entry header is written before the source is opened, so a failure to open leaves
            // a started entry in zos.
            zos.PutNextEntry(entry);
            Stream inputStream;

            try
            {
                inputStream =
                    FileSystem.File.Open(fullName, FileMode.Open, FileAccess.Read);
            }
            catch (PathTooLongException)
            {
                inputStream =
                    LongPathFile.Open(fullName, FileMode.Open, FileAccess.Read);
            }

            using (inputStream)
            {
                try
                {
                    inputStream.CopyStreamToStreamRWOverlapped(zos);
                }
                catch (NotSupportedException)
                {
                    // Some streams do not support this method. In this case, we use the normal CopyTo operation.
                    // This will be slower, but it works for streams that do not support RW overlapping.

                    inputStream.CopyTo(zos);
                }

                // Returns the source's full length, which CompressDirectory adds to its progress
                // count.
                return inputStream.Length;
            }
        }

        /// <summary>
        /// Writes filePath as one entry named entryName. When useUnicode is false, the entry keeps
        /// its default text encoding.
        /// </summary>
        public static void CompressFile(string filePath, string destinationFile, string entryName, int? compressionLevel = null, bool useUnicode = true)
        {
            using var destinationStream = FileSystem.File.Create(destinationFile);
            using var s = new ZipOutputStream(destinationStream);
            s.UseZip64 = ShouldUseZip64(new List<string> { filePath });
            if (compressionLevel != null)
            {
                s.SetLevel(compressionLevel.Value);
            }

            var entry = new ZipEntry(entryName) { Flags = ZipEntryFlags };
            if (useUnicode)
            {
                entry.IsUnicodeText = true;
            }

            s.PutNextEntry(entry);
            using var fs = FileSystem.File.OpenRead(filePath);
            fs.CopyTo(s);
            s.Finish();
        }

        public static void CompressFiles(string[] filePaths, string destinationFile, int? compressionLevel = null, bool useUnicode = true)
        {
            using var destinationStream = FileSystem.File.Create(destinationFile);
            using var s = new ZipOutputStream(destinationStream);
            s.UseZip64 = ShouldUseZip64(filePaths);
            if (compressionLevel != null)
            {
                s.SetLevel(compressionLevel.Value);
            }

            foreach (string filePath in filePaths)
            {
                // Entries keep only the file name, so folder structure is dropped, and two inputs
                // with the same name give two entries with the same name.
                var entry = new ZipEntry(FileSystem.Path.GetFileName(filePath)) { Flags = ZipEntryFlags };
                if (useUnicode)
                {
                    entry.IsUnicodeText = true;
                }

                s.PutNextEntry(entry);
                using var fs = FileSystem.File.OpenRead(filePath);
                fs.CopyTo(s);
            }

            s.Finish();
        }

        public static bool ExtractFile(string filePath, string destinationFolderPath)
        {
            using var infile = FileSystem.File.OpenRead(filePath);
            return ExtractFile(infile, destinationFolderPath);
        }

        /// <summary>
        /// Reads entries one after another from the stream, without the central directory. Returns
        /// false on ZipException or IOException and leaves whatever was already extracted. The
        /// ArgumentException from CombineWithoutParentTraversal is not caught.
        /// </summary>
        public static bool ExtractFile(Stream sourceStream, string destinationFolderPath)
        {
            try
            {
                using var s = new ZipInputStream(sourceStream);
                FileSystem.Directory.CreateDirectory(destinationFolderPath);

                ZipEntry theEntry;
                var data = new byte[65536];
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Directory entries are skipped; parent folders are created per file, so empty
                    // directories are not reproduced.
                    if (!theEntry.IsDirectory)
                    {
                        string fileName = CombineWithoutParentTraversal(destinationFolderPath, theEntry.Name);
                        ExtractOneEntryFromZipWithProgress(s, fileName, data);
                    }
                }
            }
            catch (ZipException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        public static void ExtractFileWithProgress(string filePath, string destinationFolderPath,
            ISimpleProgressContext progressContext)
        {
            using var infile = FileSystem.File.OpenRead(filePath);
            using var zip = new ZipFile(infile) { IsStreamOwner = false };
            // ZipFile reads the central directory, so the sizes of all file entries can be summed
            // before extraction starts.
            long totalLength =
                zip.Cast<ZipEntry>().Where(zipEntry => zipEntry.IsFile).Select(zipEntry => zipEntry.Size).Sum();

            // Progress values are scaled down so they stay within int for archives above
            // int.MaxValue (about 2 GB).
            long progressDivisor = totalLength / int.MaxValue + 1;
            // For 5,000,000,000 bytes the divisor is 5,000,000,000 / 2,147,483,647 + 1 = 3, which
            // gives MaxProgress 1,666,666,666. Below int.MaxValue the divisor is 1 and progress
            // equals bytes.
            progressContext.MaxProgress = (int)(totalLength / progressDivisor);
            progressContext.CurrentProgress = 0;
            long extractedLength = 0;
            Bridarix.Utils.IOHelper.EnsureDirExists(destinationFolderPath);
            var data = new byte[65536];

            foreach (ZipEntry zipEntry in zip)
            {
                // Cancellation is checked only between entries, and files already written stay on
                // disk.
                if (progressContext.IsCancelled)
                {
                    return;
                }

                // Checked for every entry, directories included, so a hostile directory name also
                // aborts with ArgumentException.
                string fileName = CombineWithoutParentTraversal(destinationFolderPath, zipEntry.Name);
                if (zipEntry.IsFile)
                {
                    using (var stream = zip.GetInputStream(zipEntry))
                    {
                        ExtractOneEntryFromZipWithProgress(stream, fileName, data);
                    }

                    extractedLength += zipEntry.Size;
                    progressContext.CurrentProgress = (int)(extractedLength / progressDivisor);
                }
            }
        }

        public static string CombineWithoutParentTraversal(string destinationFolderPath, string entryName)
        {
            // A little security when combining the destination path and the ZipEntry's name:
            // the ZIP file might contain aggressive relative paths, such as entries with filenames as "..\..\hehe.txt",
            // which would be saved near the destination folder.
            // We just do not allow such things (see also: https://snyk.io/research/zip-slip-vulnerability)

            string fullDestinationPath =
                FileSystem.Path.GetFullPath(FileSystem.Path.Combine(destinationFolderPath, entryName));
            // The separator is appended before normalising, so the prefix test needs a full folder
            // boundary. With destination "C:\out", the path "C:\outside\x" fails because it does
            // not start with "C:\out\". A name that resolves to the folder itself is rejected. A
            // rooted name outside the folder, for which Path.Combine ignores the destination, is
            // rejected too.
            var fullDestinationFolderPath =
                FileSystem.Path.GetFullPath(destinationFolderPath + FileSystem.Path.DirectorySeparatorChar);

            if (!fullDestinationPath.StartsWith(fullDestinationFolderPath))
            {
                throw new ArgumentException("The provided ZIP file contains a malicious filename", nameof(entryName));
            }

            return fullDestinationPath;
        }

        /// <summary>
        /// Extracts the first ZIP entry to the specified file.
        /// </summary>
        /// <param name="zipFilePath">The full path of the ZIP file.</param>
        /// <param name="destinationFilePath">The file name, where the ZIP entry should be extracted to.</param>
        public static void ExtractSingleEntryFromZip(string zipFilePath, string destinationFilePath)
        {
            using var infile = FileSystem.File.OpenRead(zipFilePath);
            using var zip = new ZipFile(infile) { IsStreamOwner = false };
            // Takes the first entry in central-directory order and ignores the rest. Throws
            // ApplicationException for an archive with no entries.
            var enumerator = zip.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                throw new ApplicationException("No data in zip file.");
            }

            var zipEntry = (ZipEntry)enumerator.Current;
            var data = new byte[65536];
            using var stream = zip.GetInputStream(zipEntry);
            ExtractOneEntryFromZipWithProgress(stream, destinationFilePath, data);
        }

        /// <summary>
        /// Creates any missing parent folders, then creates or truncates destinationPath and copies
        /// sourceStream until Read returns 0. The caller's buffer is reused, so one allocation
        /// serves every entry.
        /// </summary>
        private static void ExtractOneEntryFromZipWithProgress(Stream sourceStream, string destinationPath, byte[] buffer)
        {
            Bridarix.Utils.IOHelper.EnsureDirExistsForFile(destinationPath);
            Stream readStream;
            try
            {
                readStream = FileSystem.File.Create(destinationPath);
            }
            catch (PathTooLongException)
            {
                // Same long-path fallback as on the reading side; FileMode.Create truncates an
                // existing file.
                readStream = LongPathFile.Open(destinationPath, FileMode.Create, FileAccess.Write);
            }

            using (readStream)
            {
                while (true)
                {
                    int size = sourceStream.Read(buffer, 0, buffer.Length);
                    if (size <= 0)
                    {
                        break;
                    }

                    readStream.Write(buffer, 0, size);
                }
            }
        }

        /// <summary>
        /// Copies filePath into whatever entry zipStream currently has open, so the caller must
        /// call PutNextEntry first. FileShare.Read lets other readers keep the file open meanwhile.
        /// </summary>
        public static void ZipFile(this ZipOutputStream zipStream, string filePath)
        {
            using var stream = FileSystem.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            stream.CopyStreamToStream(zipStream);
        }

        /// <summary>
        /// CompressDirectory passes the running byte count as the first argument and the directory
        /// total as the second.
        /// </summary>
        public delegate void RecalculateProgressStatus(double directoryFullSize, double progressdFilesLength);
    }
}
