using System;
using System.IO;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Makes a new, empty subfolder of the parent folder, named by the prefix and a unique suffix, and returns its path.
        /// </summary>
        public static string GetUniqueSubfolder(string parentFolder, string prefix)
        {
            string path;
            do
                path = Path.Combine(parentFolder, prefix + Guid.NewGuid().ToString("N").Substring(0, 12));
            while (Directory.Exists(path) || File.Exists(path));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
