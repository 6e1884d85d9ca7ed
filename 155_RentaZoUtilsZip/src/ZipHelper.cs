/*
 * Packs a folder tree into a ZIP archive, and gzips or un-gzips single files, all through the
 * shared FileSystem abstraction. ZipFiles and the public ZipFolderContent differ only in how many
 * leading characters they cut from each path to form entry names. Both pass that count to the
 * private ZipFolderContent, which gets its items from the recursive GenerateFileList and writes
 * one entry per item.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using ICSharpCode.SharpZipLib.GZip;

namespace RentaZo.Utils.Zip
{
    public static class ZipHelper
    {
        public static IFileSystem FileSystem => BridarixUtilsFileSystem.Default;

        /// <summary>
        /// Walks depth first and lists a directory's files before it descends into its
        /// subdirectories. A directory with neither files nor subdirectories is recorded as its
        /// path plus "/", which later becomes an empty directory entry. A directory that holds only
        /// subdirectories gets no entry of its own.
        /// </summary>
        private static List<string> GenerateFileList(string directory)
        {
            var list = new List<string>();
            var flag = true;
            foreach (var file in FileSystem.Directory.GetFiles(directory))
            {
                list.Add(file);
                flag = false;
            }

            if (flag && FileSystem.Directory.GetDirectories(directory).Length == 0)
            {
                list.Add(directory + "/");
            }

            foreach (var subDirectory in FileSystem.Directory.GetDirectories(directory))
            {
                list.AddRange(GenerateFileList(subDirectory));
            }

            return list;
        }

        public static void ZipFiles(string inputFolderPath, string outputFilePath)
        {
            // Keeps the folder's own name in the entry names. For "C:/data/logs" the trim is 12 -
            // 4 = 8, so "C:/data/logs/a.txt" becomes "logs/a.txt".
            int chars = inputFolderPath.Length - FileSystem.Path.GetFileName(inputFolderPath).Length;
            ZipFolderContent(inputFolderPath, outputFilePath, chars);
        }

        public static void ZipFolderContent(string inputFolderPath, string outputFilePath, System.Action onFileAdded = null)
        {
            // The extra 1 also drops the separator, so "C:/data/logs/a.txt" becomes "a.txt" and
            // the folder name is not stored.
            var chars = inputFolderPath.Length + 1;
            ZipFolderContent(inputFolderPath, outputFilePath, chars, onFileAdded);
        }

        private static void ZipFolderContent(string inputFolderPath, string outputFilePath, int trimLength, 
            System.Action onFileAdded = null)
        {
            var list = GenerateFileList(inputFolderPath);
            string path = outputFilePath;
            using var zipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(FileSystem.File.Create(path));
            // Zip64 is decided once for the whole archive, before any entry is written, from the
            // sizes of the listed files.
            zipOutputStream.UseZip64 = ZipIOHelper.ShouldUseZip64(list);
            // Level 1 favours speed over compression ratio.
            zipOutputStream.SetLevel(1);
            foreach (string item in list)
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(item.Remove(0, trimLength));
                zipOutputStream.PutNextEntry(entry);
                // Items ending in "/" are the empty-directory markers from GenerateFileList; they
                // get an entry header but no data.
                if (!item.EndsWith("/"))
                {
                    using var fileStream = FileSystem.File.OpenRead(item);
                    fileStream.CopyTo(zipOutputStream);
                }

                if (onFileAdded != null)
                {
                    onFileAdded();
                }
            }

            zipOutputStream.Finish();
            zipOutputStream.Close();
        }

        /// <summary>
        /// Decompresses one gzip file into outputFilePath, replacing any file already there.
        /// </summary>
        public static void UnZipFileGzip(string inputFilePath, string outputFilePath)
        {
            using var inputStream = FileSystem.File.Open(inputFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using var outputStream = FileSystem.File.Create(outputFilePath);
            using var unGzip = new GZipInputStream(inputStream);
            unGzip.CopyTo(outputStream);
            unGzip.Close();
        }

        public static void ZipFileGzip(string inputFilePath, string outputFilePath)
        {
            using var inputStream = FileSystem.File.Open(inputFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using var outputStream = FileSystem.File.Create(outputFilePath);
            using var gzip = new GZipOutputStream(outputStream);
            inputStream.CopyTo(gzip);
            // Closing the gzip stream flushes the remaining compressed data and writes the gzip
            // trailer before outputStream is disposed.
            gzip.Close();
        }
    }
}
