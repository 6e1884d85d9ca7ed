using System.IO;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    /// <summary>
    /// File and stream helpers; file access goes through BridarixUtilsFileSystem.Default.
    /// </summary>
    public static partial class IOHelper
    {
        private const int BufferSize = 65536;

        /// <summary>
        /// Runs the file operation, trying again (up to five times in all, waiting a little longer
        /// each time) while another process holds the file.
        /// </summary>
        private static void retryWhileHeld(System.Action operation)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    operation();
                    return;
                }
                catch (IOException) when (attempt < 5)
                {
                    System.Threading.Thread.Sleep(100 * attempt);
                }
            }
        }

        /// <summary>
        /// Deletes the file, trying again a few times while another process holds it.
        /// </summary>
        public static void DeleteFileRetry(string filePath)
        {
            retryWhileHeld(() => BridarixUtilsFileSystem.Default.File.Delete(filePath));
        }

        /// <summary>
        /// Whether the name can be used as a file name: not empty and free of characters a file name can't hold.
        /// </summary>
        public static bool IsFilenameValid(string name)
        {
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
        }

        /// <summary>
        /// Deletes the folder, with its content unless recursive is false (the import's preview folder is deleted
        /// with its files by the one-argument call), trying again a few times while another process holds a file in it.
        /// </summary>
        public static void DeleteDirectoryRetry(string directoryPath, bool recursive = true)
        {
            retryWhileHeld(() => BridarixUtilsFileSystem.Default.Directory.Delete(directoryPath, recursive));
        }

        /// <summary>
        /// Copies the files and sub folders of the source folder into the target folder (made when missing),
        /// overwriting files of the same name. A missing source folder copies nothing; the target folder is
        /// then made only when makeDirIfSrcMissing is set.
        /// </summary>
        public static void CopyContentOfFolder(string sourceFolder, string targetFolder, bool makeDirIfSrcMissing = false)
        {
            var fs = BridarixUtilsFileSystem.Default;
            if (!fs.Directory.Exists(sourceFolder))
            {
                if (makeDirIfSrcMissing)
                    fs.Directory.CreateDirectory(targetFolder);
                return;
            }
            fs.Directory.CreateDirectory(targetFolder);
            foreach (string file in fs.Directory.GetFiles(sourceFolder))
                fs.File.Copy(file, Path.Combine(targetFolder, Path.GetFileName(file)), true);
            foreach (string dir in fs.Directory.GetDirectories(sourceFolder))
                CopyContentOfFolder(dir, Path.Combine(targetFolder, Path.GetFileName(dir)), true);
        }

        /// <summary>
        /// Makes a new sub folder with a random name under the parent folder; the name is chosen
        /// so that no folder of that name with any of the postfixes exists either. Returns the
        /// name (not the path).
        /// </summary>
        public static string GetUniqueRandomSubFolder(string parentDirectory, string[] postfixes)
        {
            while (true)
            {
                string name = System.Guid.NewGuid().ToString("N").Substring(0, 12);
                string path = Path.Combine(parentDirectory, name);
                if (BridarixUtilsFileSystem.Default.Directory.Exists(path)) continue;
                bool taken = false;
                foreach (string postfix in postfixes ?? new string[0])
                    taken |= BridarixUtilsFileSystem.Default.Directory.Exists(path + postfix);
                if (taken) continue;
                BridarixUtilsFileSystem.Default.Directory.CreateDirectory(path);
                return name;
            }
        }

        public static void EnsureDirExists(string directoryPath)
        {
            if (!BridarixUtilsFileSystem.Default.Directory.Exists(directoryPath))
            {
                BridarixUtilsFileSystem.Default.Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Creates the folder that will hold the file; a bare file name needs none.
        /// </summary>
        public static void EnsureDirExistsForFile(string filePath)
        {
            string directoryPath = BridarixUtilsFileSystem.Default.Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directoryPath))
            {
                EnsureDirExists(directoryPath);
            }
        }

        /// <summary>
        /// Copies from the current position of source to its end.
        /// </summary>
        public static void CopyStreamToStream(this Stream source, Stream target)
        {
            var buffer = new byte[BufferSize];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Like CopyStreamToStream, but the next block is read while the previous one is being
        /// written.
        /// </summary>
        public static void CopyStreamToStreamRWOverlapped(this Stream source, Stream target)
        {
            var buffer = new byte[BufferSize];
            var nextBuffer = new byte[BufferSize];
            int read = source.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                var writing = target.BeginWrite(buffer, 0, read, null, null);
                int nextRead = source.Read(nextBuffer, 0, nextBuffer.Length);
                target.EndWrite(writing);
                (buffer, nextBuffer) = (nextBuffer, buffer);
                read = nextRead;
            }
        }
    }
}
