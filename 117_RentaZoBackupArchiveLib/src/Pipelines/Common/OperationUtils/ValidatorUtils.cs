/*
 * Path filters used by the validators. Each takes a list and lazily returns the offending entries,
 * or returns null when the list itself is null, so callers must check for null before calling Any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.OperationUtils;

internal static class ValidatorUtils
{
    internal static IEnumerable<string> GetNotMatchingPaths(string sourcePath, List<string> paths,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (paths == null)
        {
            return null;
        }

        // Keeps the paths for which IsRootPathMatching reports no match against sourcePath.
        return paths.Where(path => !fileSystem.Path.IsRootPathMatching(sourcePath,
            path, false,
            false));
    }

    internal static IEnumerable<string> GetNotExistingPaths(List<string> paths,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (paths == null)
        {
            return null;
        }

        return paths.Where(path => !fileSystem.Directory.Exists(path)
                                   && !fileSystem.File.Exists(path));
    }

    internal static IEnumerable<string> GetNotRelativePaths(List<string> paths,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (paths == null)
        {
            return null;
        }

        // Returns the fully qualified entries, which are the ones a relative-only field rejects;
        // null entries are skipped here, as in the next two filters.
        return paths.Where(path => path != null
                                   && fileSystem.Path.IsPathFullyQualifiedCustom(path));
    }

    internal static IEnumerable<string> GetRelativePaths(List<string> paths,
        System.IO.Abstractions.IFileSystem fileSystem)
    {
        if (paths == null)
        {
            return null;
        }

        return paths.Where(path => path != null
                                   && !fileSystem.Path.IsPathFullyQualifiedCustom(path));
    }

    internal static IEnumerable<string> GetNotZipConventionalPaths(List<string> paths)
    {
        if (paths == null)
        {
            return null;
        }

        return paths.Where(path => path != null
                                   && !IsZipConventional(path));
    }

    /// <summary>
    /// A path counts as zip conventional when it is exactly "./" or contains no backslash, no "./"
    /// and no colon. "logs/app" passes, while "logs\\app", "./logs", "../logs" (which contains
    /// "./") and "C:/logs" all fail.
    /// </summary>
    internal static bool IsZipConventional(string path)
    {
        if (path.Equals("./"))
        {
            return true;
        }

        if (path.Contains("\\") || path.Contains("./") || path.Contains(":"))
        {
            return false;
        }

        return true;
    }
}
