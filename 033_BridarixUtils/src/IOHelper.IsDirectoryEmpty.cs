using System.IO;
using System.Linq;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// True when the directory holds no file and no subfolder (or does not exist).
        /// </summary>
        public static bool IsDirectoryEmpty(string path)
        {
            return !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
        }
    }
}
