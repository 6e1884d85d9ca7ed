/*
 * Holds two fixed JSON filenames; as const, their values compile into each caller.
 */
namespace RentaZo.Backup.Tool.ArchiveLib.Models.Constants
{
    public static class ArchiveLibOutputConstants
    {
        public const string ArchiveManifestFilename = "archiveMetadata.json";
        public const string UnarchiveManifestFilename = "unarchiveMetadata.json";
    }
}
