using System;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Path helpers for the program's (Windows-style) paths.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// The part of the path below the base folder (compared without case); a path outside the
        /// base folder, or an empty base, gives the path unchanged.
        /// </summary>
        public static string GetRelativePath(string path, string basePath)
        {
            if (string.IsNullOrEmpty(basePath) || path == null)
                return path;
            string folder = basePath.TrimEnd('\\', '/') + "\\";
            string normalized = path.Replace('/', '\\');
            return normalized.StartsWith(folder.Replace('/', '\\'), StringComparison.OrdinalIgnoreCase) ? normalized.Substring(folder.Length) : path;
        }

        /// <summary>
        /// The deepest folder that holds all the given folders (compared without case); empty when
        /// there are none or they share no folder.
        /// </summary>
        public static string GetLongestCommonDirectory(string[] directories)
        {
            if (directories == null || directories.Length == 0)
                return string.Empty;
            string[] common = directories[0].TrimEnd('\\', '/').Split('\\', '/');
            int length = common.Length;
            foreach (string directory in directories)
            {
                string[] parts = directory.TrimEnd('\\', '/').Split('\\', '/');
                int i = 0;
                while (i < length && i < parts.Length && string.Equals(parts[i], common[i], StringComparison.OrdinalIgnoreCase))
                    i++;
                length = i;
            }
            return string.Join("\\", common, 0, length);
        }
    }
}
