using ZipLib = ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Backup.Tool.ArchiveLib.Models
{
    /// <summary>
    /// Defines the compression mode of the archive that is to be created.
    /// </summary>
    public enum CompressionType
    {
        /// <summary>
        /// The original archive compression mode
        /// </summary>
        Deflate,

        /// <summary>
        /// Lz4 compression mode for higher speed
        /// </summary>
        Lz4
    }
}
