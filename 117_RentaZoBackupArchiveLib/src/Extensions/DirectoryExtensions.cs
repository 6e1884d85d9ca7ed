/*
 * Lists the files to process for a path: an existing lone file yields just itself, anything else
 * is searched recursively as a directory.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class DirectoryExtensions
    {
        internal static IEnumerable<string> EnumerateItemNames(this IDirectory directory, string path, IFile file)
        {
            // A path that is neither a directory nor a file falls through to the recursive
            // directory search.
            if (!directory.Exists(path) && file.Exists(path))
            {
                return new string[] { path };
            }

            return directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        }
    }
}
