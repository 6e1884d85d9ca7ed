/*
 * Returns file info objects for every file in a directory and all its subdirectories, created
 * through the injected directory-info factory.
 */
using System.IO;
using System.IO.Abstractions;
using System.Collections.Generic;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class DirectoryInfoFactoryExtensions
    {
        internal static IEnumerable<IFileInfo> EnumerateItemsFromDirectory(this IDirectoryInfoFactory dirfact, string directoryPath)
        {
            return dirfact.New(directoryPath).EnumerateFiles("*.*", SearchOption.AllDirectories);
        }
    }
}
