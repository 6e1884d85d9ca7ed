// ReSharper disable once CheckNamespace

namespace RentaZo.Backup.ArchiveLib.Models.Constants
{
    /// <summary>
    /// Provides values for the constants of the <see cref="RentaZo.Backup.ArchiveLib.Models"/> namespace.
    /// </summary>
    public static class ArchiveLibOutputConstants
    {
        /// <summary>Represents the name of the metadata JSON that has been written during archiving.</summary>
        public const string ArchiveManifestFilename = "archiveMetadata.json";

        /// <summary>Represents the name of the metadata JSON that has been written during unarchiving.</summary>
        public const string UnarchiveManifestFilename = "unarchiveMetadata.json";
    }
}
