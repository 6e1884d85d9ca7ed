/*
 * Picks which files of one Archive are written and names each entry under the archive's
 * Destination, so each archive's entries are grouped beneath their own prefix. Include and Exclude
 * filter paths exactly as in the parallel resolver.
 */
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.RuleResolvers
{
    internal class SequentialArchiveRuleResolver : IArchiveRuleResolver
    {
        private readonly Archive archive;
        private readonly IFileSystem fileSystem;

        public SequentialArchiveRuleResolver(Archive archive, IFileSystem fileSystem)
        {
            this.archive = archive;
            this.fileSystem = fileSystem;
        }

        public bool ShouldArchive(string filePath)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath);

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

            string tmpDestination;
            if (archive.Map.TryCreateCustomDestination(filePath, true, out var customDestination, fileSystem))
            {
                tmpDestination = customDestination;
            }
            else
            {
                var tmpSource = archive.Source;

                // When Source names the file itself, only its file name is taken. For example,
                // Source and filePath both /logs/app.log give app.log before Destination is
                // prepended.
                if (tmpSource.Equals(filePath))
                {
                    tmpDestination = fileSystem.Path.GetFileName(filePath);
                }
                else
                {
                    tmpDestination = fileSystem.Path.GetDifferenceAsRelative(tmpSource, filePath);
                }
            }

            // Destination is prefixed even to mapped names. For example, Destination backup1 and
            // name a.txt are combined, then cleaned into zip-entry form.
            var entryName = fileSystem.Path.Combine(archive.Destination, tmpDestination);

            return ZipUtils.BuildCleanZipEntryName(entryName);
        }
    }
}
