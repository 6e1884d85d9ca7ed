/*
 * Reports whether any listed root path prefixes a path by whole segments, delegating each test to
 * IsRootPathMatching with an equal path counted as matching.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class IEnumerableExtensions
    {
        public static bool ContainsMatchablePath(this IEnumerable<string> paths, string pathToExamine, bool altDirectorySeparatorChar, IFileSystem fileSystem)
        {
            return paths.Any(path => fileSystem.Path.IsRootPathMatching(path, pathToExamine, true, altDirectorySeparatorChar));
        }
    }
}
