/*
 * Applies the configured level to a zip output stream only when Deflate is selected; for other
 * compression types the stream's level is left untouched.
 */
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class ZipOutputStreamExtensions
    {
        public static void SetLevel(this ZipOutputStream zipOutputStream, CompressionSettings compressionSettings)
        {
            if (compressionSettings.Type == Models.CompressionType.Deflate)
            {
                zipOutputStream.SetLevel(compressionSettings.Level);
            }
        }
    }
}
