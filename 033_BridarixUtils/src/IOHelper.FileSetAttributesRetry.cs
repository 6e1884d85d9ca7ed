using System.IO;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Sets the file's attributes, trying again a few times while another process holds it.
        /// </summary>
        public static void FileSetAttributesRetry(string filePath, FileAttributes attributes)
        {
            retryWhileHeld(() => BridarixUtilsFileSystem.Default.File.SetAttributes(filePath, attributes));
        }
    }
}
