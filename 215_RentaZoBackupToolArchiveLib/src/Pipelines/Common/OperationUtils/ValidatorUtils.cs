/*
 * Filters path lists for the validators, each helper returning the entries that break its rule so
 * callers can report them; a null list yields null rather than an empty list, and the last three
 * filters skip null entries.
 */
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Common.OperationUtils;

internal static class ValidatorUtils
{
    internal static IList<string>? GetNotMatchingPaths(string sourcePath, List<string>? paths)
    {
        return paths?.Where(path => !sourcePath.MatchRootPath(path, false, false))
            .ToList();
    }

    internal static IList<string>? GetNotExistingPaths(List<string>? paths, IFileSystem fileSystem)
    {
        return paths?
            .Where(path => !fileSystem.Directory.Exists(path) && !fileSystem.File.Exists(path))
            .ToList();
    }

    /// <summary>
    /// Returns the fully qualified entries, which are the ones that are not relative.
    /// </summary>
    internal static IList<string>? GetNotRelativePaths(this List<string>? paths)
    {
        return paths?
            .Where(path => path is not null && path.IsPathFullyQualified())
            .ToList();
    }

    internal static IList<string>? GetRelativePaths(this List<string>? paths)
    {
        return paths?
            .Where(path => path is not null && !path.IsPathFullyQualified())
            .ToList();
    }

    internal static IList<string>? GetNotZipConventionalPaths(this List<string>? paths)
    {
        return paths?
            .Where(path => path is not null && !IsZipConventional(path))
            .ToList();
    }

    /// <summary>
    /// Examples: "./" and "dir/file.txt" pass, while "..\\a", "../a", "a/./b" and "C:/x" fail
    /// because they contain a backslash, "./" or a colon.
    /// </summary>
    internal static bool IsZipConventional(this string path)
    {
        if (path.Equals("./"))
        {
            return true;
        }

        return !path.Contains("\\")
               && !path.Contains("./")
               && !path.Contains(":");
    }
}
