namespace RentaZo.Backup.ArchiveLib.Models
{
    /// <summary>
    /// Provides the two <see cref="RentaZo.Backup.ArchiveLib.Archivers.Core.Archiver"/> modes.
    /// </summary>
    public enum ArchiveMode
    {
        /// <summary>
        /// The mode where all of the files will be combined the same way.
        /// </summary>
        Parallel = 0,

        /// <summary>
        /// <para>The mode in which the items are stored according to
        /// <see cref="RentaZo.Backup.ArchiveLib.Models.Archive.Destination"/> only.</para>
        /// </summary>
        Sequential = 1
    }
}
