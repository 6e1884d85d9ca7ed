/*
 * Applies one Archive's include, exclude and map rules both when writing zip entries and when
 * extracting them, so a single instance serves both directions. A null or empty Include accepts
 * everything, and Exclude overrides Include. When archiving, a name comes from the map first,
 * otherwise from the path relative to Source. When extracting, it comes from the map first,
 * otherwise from a path under Destination. The unarchive methods strip a .lz4 suffix first, so
 * rules match the original file name.
 */
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Utils.ArgumentValidator;
using RentaZo.Backup.ArchiveLib.Utils;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers
{
    internal class ParallelArchiveRuleResolver : IArchiveRuleResolver, IUnarchiveRuleResolver
    {
        private readonly Archive archive;
        private readonly IFileSystem fileSystem;

        public ParallelArchiveRuleResolver(Archive archive, IFileSystem fileSystem)
        {
            this.archive = archive;
            this.fileSystem = fileSystem;
        }

        public bool ShouldArchive(string filePath)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath);

            // A path is rejected when a non-empty Include list has no match for it, or when a
            // non-empty Exclude list matches it; a path matching both lists is therefore excluded.
            if ((archive.Include != null && archive.Include.Any()
                    && !archive.Include.ContainsMatchablePath(filePath, false, fileSystem))
                || (archive.Exclude != null && archive.Exclude.Any()
                    && archive.Exclude.ContainsMatchablePath(filePath, false, fileSystem)))
            {
                return false;
            }

            return true;
        }

        public string CreateEntryName(string filePath)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath);

            string entryName;
            if (archive.Map.TryCreateCustomDestination(filePath, true, out var customDestination, fileSystem))
            {
                entryName = customDestination;
            }
            else
            {
                var tmpSource = archive.Source;

                // Unlike the sequential resolver, Destination is not prepended, so entries are
                // named only by their position relative to Source.
                entryName = fileSystem.Path.GetDifferenceAsRelative(tmpSource, filePath);
            }

            return ZipUtils.BuildCleanZipEntryName(entryName);
        }

        public bool ShouldUnarchived(string entryName)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(entryName);

            // The suffix is removed so that rules written for plain file names also match entries
            // that were stored as LZ4 data.
            entryName = fileSystem.Path.RemoveLz4FileExtension(entryName);

            if ((archive.Include != null && archive.Include.Any()
                    && !archive.Include.ContainsMatchablePath(entryName, true, fileSystem))
                || (archive.Exclude != null && archive.Exclude.Any()
                    && archive.Exclude.ContainsMatchablePath(entryName, true, fileSystem)))
            {
                return false;
            }

            return true;
        }

        public string CreateDestinationPath(string entryName)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(entryName);

            entryName = fileSystem.Path.RemoveLz4FileExtension(entryName);

            string destinationPath;
            if (archive.Map.TryCreateCustomDestination(entryName, false, out var customDestination, fileSystem))
            {
                destinationPath = customDestination;
            }
            else
            {
                // Without a mapping, the cleaned entry name is appended to Destination, and the
                // result goes through ValidateFullPath.
                destinationPath = fileSystem.Path.Combine(archive.Destination, entryName);
            }

            return fileSystem.Path.ValidateFullPath(destinationPath);
        }
    }
}
