/*
 * Path helpers over the IPath abstraction. They match paths by whole segments, strip a root
 * prefix, recognise LZ4 and incompressible files, and check or build fully qualified paths.
 * Segment matching splits on either the platform separator or '/' and compares segments
 * case-sensitively, while ReplaceFirst strips prefixes case-insensitively.
 * IsPathFullyQualifiedCustom underpins BuildFullPathIfNot, ValidateFullPath and
 * ValidateCleanZipEntryName, and GetDifferenceAsRelative confirms the prefix with
 * IsRootPathMatching before removing it.
 */
using RentaZo.Backup.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    public static class PathExtensions
    {
        public static bool IsRootPathMatching(this IPath iPath, string rootPath, string pathToCompare,
            bool includeRootPath, bool useAltDirectorySeparatorChar = false)
        {
            ArgumentValidator.Instance
                .AssertNotNullOrEmpty(rootPath, nameof(rootPath))
                .AssertNotNullOrEmpty(pathToCompare, nameof(pathToCompare));

            // A trailing separator yields an empty last segment, so root 'a/b/' does not match
            // 'a/b/c' ('' differs from 'c').
            var pathItems = iPath.SplitOnDirectorySeparator(rootPath, useAltDirectorySeparatorChar);
            var pathItemsToCompare = iPath.SplitOnDirectorySeparator(pathToCompare, useAltDirectorySeparatorChar);

            // With includeRootPath an identical path matches; without it pathToCompare needs at
            // least one more segment. Root 'a/b' against 'a/b' is true only with includeRootPath,
            // and against 'a/b/c' it is true either way.
            bool pathItemsIsLonger = includeRootPath ? pathItems.Length > pathItemsToCompare.Length : pathItems.Length >= pathItemsToCompare.Length;

            if (pathItemsIsLonger)
            {
                return false;
            }

            for (var i = 0; i < pathItems.Length; i++)
            {
                // String inequality here is ordinal and case-sensitive, so 'Data' and 'data' are
                // different segments.
                if (pathItems[i] != pathItemsToCompare[i])
                {
                    return false;
                }
            }

            return true;
        }

        internal static int CountMatchingRootPathSegments(this IPath path,
            string rootPath, string pathToCompare, bool useAltDirectorySeparatorChar = false)
        {
            ArgumentValidator.Instance
                .AssertNotNullOrEmpty(rootPath, nameof(rootPath))
                .AssertNotNullOrEmpty(pathToCompare, nameof(pathToCompare));

            var pathItems = path.SplitOnDirectorySeparator(rootPath, useAltDirectorySeparatorChar);
            var pathItemsToCompare = path.SplitOnDirectorySeparator(pathToCompare, useAltDirectorySeparatorChar);

            // Unlike IsRootPathMatching, an identical path counts as a full match here.
            if (pathItems.Length > pathItemsToCompare.Length)
            {
                return default;
            }

            // The count is all or nothing: root 'a/x' against 'a/b/c' gives 0, not 1, while root
            // 'a/b' gives 2.
            for (var i = 0; i < pathItems.Length; i++)
            {
                if (pathItems[i] != pathItemsToCompare[i])
                {
                    return default;
                }
            }

            return pathItems.Length;
        }

        internal static bool HasLz4FileExtension(this IPath ipath, string filename)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filename, nameof(filename));

            var fileExtension = ipath.GetExtension(filename);

            // Case-insensitive comparison, so 'DB.LZ4' also counts.
            return ".lz4".Equals(fileExtension, StringComparison.InvariantCultureIgnoreCase);
        }

        internal static string RemoveLz4FileExtension(this IPath ipath, string filename)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filename, nameof(filename));

            // ChangeExtension with null drops the last extension and its dot, so 'db.bak.lz4'
            // becomes 'db.bak'.
            return !ipath.HasLz4FileExtension(filename) ? filename : ipath.ChangeExtension(filename, null);
        }

        internal static string GetDifferenceAsRelative(this IPath iPath, string relativeTo, string path, bool useAltDirectorySeparator = false)
        {
            ArgumentValidator.Instance
                .AssertNotNullOrEmpty(relativeTo, nameof(relativeTo))
                .AssertNotNullOrEmpty(path, nameof(path));

            // Equal or shorter paths are rejected first, so a path identical to the root never
            // reaches ReplaceFirst.
            if (path.Length <= relativeTo.Length)
            {
                throw new ArgumentException($"{nameof(path)} has to be longer than {nameof(relativeTo)}");
            }

            if (!iPath.IsRootPathMatching(relativeTo, path, true, useAltDirectorySeparator))
            {
                throw new ArgumentException($"{nameof(path)}'s root is not matching with {nameof(relativeTo)}");
            }

            // The alternative separator is the zip entries' '/' (Windows' own; Mono's is '\\' under MONO_IOMAP).
            var pathSep = useAltDirectorySeparator ? '/' : iPath.DirectorySeparatorChar;

            // Including the separator in the removed prefix leaves no leading separator: 'C:\data'
            // and 'C:\data\sub\f.txt' give 'sub\f.txt'.
            string suffix = $"{relativeTo}{pathSep.ToString()}";

            char pathSeparator = default;

            try
            {
                // The path separator is read only so that the wrapped error message can report it;
                // it plays no part in the result.
                pathSeparator = iPath.PathSeparator;

                string suffixDiff = ReplaceFirst(suffix, path);

                return suffixDiff;
            }
            catch (Exception e)
            {
                string message = $"{nameof(relativeTo)}: {relativeTo}, " +
                                 $"{nameof(path)}: {path}, " +
                                 $"{nameof(pathSeparator)}: {pathSeparator}";
                // Any failure is rethrown as an AggregateException whose message carries both
                // paths, with the original error as its inner exception.
                var aggregateException = new AggregateException(message, e);
                throw aggregateException;
            }
        }

        /// <summary>
        /// Removes the first case-insensitive occurrence of pattern anywhere in path, not only at
        /// its start, and keeps the original casing of the rest. If there is no occurrence, path is
        /// returned unchanged. Example: 'Data/' and 'data/a.txt' give 'a.txt'.
        /// </summary>
        internal static string ReplaceFirst(string pattern, string path)
        {
            string result = path;
            string patternLower = pattern.ToLowerInvariant();
            string pathLower = path.ToLowerInvariant();

            int pos = pathLower.IndexOf(patternLower);

            if (pos >= 0)
            {
                string first = path.Substring(0, pos);
                string second = path.Substring(pos + pattern.Length, path.Length - pos - pattern.Length);
                result = first + second;
            }
            return result;
        }

        internal static bool IsCompressible(this IPath iPath, string filename, IEnumerable<string> incompressibleExtensions)
        {
            ArgumentValidator.Instance
                .AssertNotNullOrEmpty(filename, nameof(filename))
                .AssertNotNull(incompressibleExtensions, nameof(incompressibleExtensions));

            var fileExtension = iPath.GetExtension(filename);

            // With the default case-insensitive set, '.ZIP' is incompressible, and a file without
            // an extension is compressible.
            return !incompressibleExtensions.Contains(fileExtension);
        }

        public static bool IsPathFullyQualifiedCustom(this IPath iPath, string path)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(path, nameof(path));

            var invalidPathChars = iPath.GetInvalidPathChars();
            var pathRoot = iPath.GetPathRoot(path);

            try
            {
                // Short-circuiting means CheckFullyQualified runs only for rooted paths without
                // invalid characters. Any exception is rewrapped with the path in its message.
                return path.IndexOfAny(invalidPathChars) == -1 && iPath.IsPathRooted(path) && CheckFullyQualified(path);
            }
            catch (Exception e)
            {
                string message = $"path: {path}";
                var newAggregateException = new AggregateException(message, e);
                throw newAggregateException;
            }
        }

        private static bool CheckFullyQualified(string path)
        {
            // 'C:\x' and '\\server\share' qualify on any platform, '/var' only where the separator
            // is '/', and 'C:' or 'C:x' never qualify because the third character must be a
            // separator.
            bool flag = path.StartsWith("\\\\", StringComparison.Ordinal) || System.IO.Path.DirectorySeparatorChar == '/' && path.StartsWith("/", StringComparison.Ordinal);

            if (!flag && path.Length > 2)
            {
                flag = (path[0] >= 'a' && path[0] <= 'z' || path[0] >= 'A' && path[0] <= 'Z') && path[1] == ':';
                flag = flag && (path[2] == '\\' || path[2] == '/');
            }

            return flag;
        }

        internal static string BuildFullPathIfNot(this IPath iPath, string rootPath, string path)
        {
            // Fully qualified paths are only normalised. Relative ones are joined onto rootPath,
            // which must itself be fully qualified or ValidateFullPath throws; on Windows, root
            // 'C:\base' and '..\x' give 'C:\x'.
            if (iPath.IsPathFullyQualifiedCustom(path))
            {
                return iPath.GetFullPath(path);
            }

            string validRootPath = iPath.ValidateFullPath(rootPath);

            string currentPath = iPath.Combine(validRootPath, path);

            return iPath.GetFullPath(currentPath);
        }

        internal static string ValidateFullPath(this IPath path, string fullPath)
        {
            if (!path.IsPathFullyQualifiedCustom(fullPath))
            {
                throw new ArgumentException($"Invalid path: \"{fullPath}\". {nameof(fullPath)} has to be fully qualified.");
            }

            return path.GetFullPath(fullPath);
        }

        internal static string ValidateCleanZipEntryName(this IPath ipath, string cleanZipEntryName)
        {
            // Zip entry names must be relative, so a fully qualified name is rejected before it
            // reaches ZipUtils.BuildCleanZipEntryName.
            if (ipath.IsPathFullyQualifiedCustom(cleanZipEntryName))
            {
                throw new ArgumentException($"Invalid path: {cleanZipEntryName}. {nameof(cleanZipEntryName)} cannot be fully qualified.");
            }

            return ZipUtils.BuildCleanZipEntryName(cleanZipEntryName);
        }

        private static string[] SplitOnDirectorySeparator(this IPath ipath, string path, bool useAltDirectorySeparatorChar)
            => path.Split(useAltDirectorySeparatorChar ? '/' : ipath.DirectorySeparatorChar);
    }
}
