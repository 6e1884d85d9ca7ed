using System.Collections.Generic;
using RentaZo.Backup.ArchiveLib.Models.Constants;

namespace RentaZo.Backup.ArchiveLib.Models.ArchiveRequest
{
    /// <summary>
    /// Definition of the compression settings used for an archive operation.
    /// </summary>
    public class CompressionSettings
    {
        /// <summary>
        /// Compression algorithm type.
        /// </summary>
        public CompressionType Type { get; set; }

        /// <summary>
        /// Compression level (1-9). Normal = 6; Fastest = 1; Nope = 0
        /// </summary>
        public int Level { get; set; } = 1;

        /// <summary>
        /// Defaults to the shared extension set; replacing it with a list loses case-insensitive
        /// matching in IsCompressible.
        /// </summary>
        public IEnumerable<string> IncompressibleExtensions { get; set; } = CompressedFileExtension.All();
    }
}
