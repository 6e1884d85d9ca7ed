using System.IO;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    /// <summary>
    /// File and stream helpers; file access goes through BridarixUtilsFileSystem.Default.
    /// </summary>
    public static class IOHelper
    {
        private const int BufferSize = 65536;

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
