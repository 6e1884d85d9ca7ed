using System;
using System.IO;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Returns the path of a file with a short random name in the folder, that does not exist yet.
        /// </summary>
        public static string GetShortRandomFilePathInDir(string folder)
        {
            string path;
            do
                path = Path.Combine(folder, Guid.NewGuid().ToString("N").Substring(0, 8));
            while (File.Exists(path) || Directory.Exists(path));
            return path;
        }
    }
}
