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
    }
}
