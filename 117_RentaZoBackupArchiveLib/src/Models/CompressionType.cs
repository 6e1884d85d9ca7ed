namespace RentaZo.Backup.ArchiveLib.Models
{
    /// <summary>
    /// Specifies the available compression algorithms.
    /// </summary>
    public enum CompressionType
    {
        /// <summary>
        /// The Deflate compression algorithm, part of SharpZipLib.
        /// </summary>
        Deflate = 0,

        /// <summary>
        /// The LZ4 compression algorithm, a faster alternative with lower compression ratio.
        /// </summary>
        Lz4 = 1
    }
}
