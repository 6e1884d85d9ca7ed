using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.Backup.Tool.ArchiveLib.Utils
{
    /// <summary>
    /// Path rules of the archive library. Paths are compared by whole segments, split on the
    /// platform separator, or on the alternate one for zip entry names.
    /// </summary>
    internal static class PathUtils
    {
        /// <summary>
        /// True when rootPath's segments start pathToCompare; with includeRootPath the path itself
        /// matches too, e.g. "a/b" matches "a/b/c", and "a/b" only with includeRootPath.
        /// </summary>
        internal static bool MatchRootPath(this string rootPath, string pathToCompare, bool includeRootPath, bool useAtlDirectorySeparatorChar)
        {
            var rootItems = Split(rootPath, useAtlDirectorySeparatorChar);
            var items = Split(pathToCompare, useAtlDirectorySeparatorChar);
            return (includeRootPath ? rootItems.Length <= items.Length : rootItems.Length < items.Length)
                   && rootItems.Zip(items, (a, b) => a == b).All(equal => equal);
        }

        /// <summary>
        /// The root's segment count when it is a full prefix of the path, otherwise zero.
        /// </summary>
        internal static int CountMatchingRootPathSegments(this string rootPath, string pathToCompare, bool useAltDirectorySeparatorChar = false)
        {
            return rootPath.MatchRootPath(pathToCompare, true, useAltDirectorySeparatorChar)
                ? Split(rootPath, useAltDirectorySeparatorChar).Length
                : 0;
        }

        /// <summary>
        /// The part of path below relativeTo, e.g. "C:\a" and "C:\a\b\c" give "b\c".
        /// </summary>
        internal static string GetDifferenceAsRelative(this string relativeTo, string path, bool useAtlDirectorySeparatorChar = false)
        {
            if (!relativeTo.MatchRootPath(path, false, useAtlDirectorySeparatorChar))
            {
                throw new ArgumentException($"{nameof(path)}'s root is not matching with {nameof(relativeTo)}");
            }

            return path.Substring(relativeTo.TrimEnd(Separator(useAtlDirectorySeparatorChar)).Length + 1);
        }

        /// <summary>
        /// Windows: a drive with separator ("C:\x") or a UNC path; elsewhere: a path from the root.
        /// </summary>
        internal static bool IsPathFullyQualified(this string path)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                return path.StartsWith("/", StringComparison.Ordinal);
            }

            return path.StartsWith(@"\\", StringComparison.Ordinal)
                   || path.Length > 2 && char.IsLetter(path[0]) && path[1] == ':' && (path[2] == '\\' || path[2] == '/');
        }

        internal static string ValidateFullPath(this string fullPath)
        {
            if (fullPath == null || !fullPath.IsPathFullyQualified())
            {
                throw new ArgumentException($"Invalid path: \"{fullPath}\". {nameof(fullPath)} has to be fully qualified.");
            }

            return Path.GetFullPath(fullPath);
        }

        /// <summary>
        /// Relative paths are resolved against rootPath, which must itself be fully qualified.
        /// </summary>
        internal static string BuildFullPathIfNot(string rootPath, string path)
        {
            return path.IsPathFullyQualified()
                ? Path.GetFullPath(path)
                : Path.GetFullPath(Path.Combine(rootPath.ValidateFullPath(), path));
        }

        /// <summary>
        /// Zip entry names must be relative; an absolute path throws before cleaning.
        /// </summary>
        internal static string ValidateCleanZipEntryName(string entryName)
        {
            if (entryName.IsPathFullyQualified())
            {
                throw new ArgumentException($"Invalid path: {entryName}. {nameof(entryName)} cannot be fully qualified.");
            }

            return entryName.BuildCleanZipEntryName();
        }

        /// <summary>
        /// "/" separators, no leading separator and no "." segments, e.g. "./docs\a.txt" becomes
        /// "docs/a.txt". The archive root "./" stays "./".
        /// </summary>
        internal static string BuildCleanZipEntryName(this string entryName)
        {
            var cleanName = string.Join("/", entryName.Replace('\\', '/').Split('/').Where(s => s.Length > 0 && s != "."));
            return cleanName.Length == 0 ? "./" : cleanName;
        }

        internal static bool IsLz4Compressed(this string path)
        {
            return ".lz4".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsCompressible(string filename, IEnumerable<string> incompressibleExtensions)
        {
            return !incompressibleExtensions.Contains(Path.GetExtension(filename));
        }

        /// <summary>
        /// The path alone when it names a file, otherwise every file below the folder.
        /// </summary>
        internal static List<string> EnumerateItemNames(string path, IFileSystem fileSystem)
        {
            return fileSystem.File.Exists(path)
                ? new List<string> { path }
                : fileSystem.Directory.GetFiles(path, "*", SearchOption.AllDirectories).ToList();
        }

        internal static IEnumerable<IFileInfo> EnumerateItemsFromDirectory(string path, IFileSystem fileSystem)
        {
            return fileSystem.DirectoryInfo.New(path).EnumerateFiles("*", SearchOption.AllDirectories);
        }

        private static char Separator(bool useAlt) => useAlt ? Path.AltDirectorySeparatorChar : Path.DirectorySeparatorChar;

        private static string[] Split(string path, bool useAlt) => path.Split(Separator(useAlt));
    }
}
