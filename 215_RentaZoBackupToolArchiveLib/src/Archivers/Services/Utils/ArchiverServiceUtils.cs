/*
 * Applies a request's compression settings to a zip output stream. Deflate levels go to the stream
 * directly. For any other type, the settings' Level is rewritten once from a 1 to 9 scale into an
 * LZ4 level, and a weak table remembers which settings instances have already been converted.
 */
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Utils
{
    internal static class ArchiverServiceUtils
    {
        /// <summary>
        /// Keyed by reference with weak keys, so entries do not keep settings alive, and two equal
        /// but distinct instances are converted separately.
        /// </summary>
        private static readonly ConditionalWeakTable<CompressionSettings, object> ConvertedSettings =
            new ConditionalWeakTable<CompressionSettings, object>();
        internal static void SetCompressionLevel(ZipOutputStream zipOutputStream, CompressionSettings compressionSettings)
        {
            if (compressionSettings.Type == CompressionType.Deflate)
            {
                // For non-Deflate types no level is set on the stream at all.
                zipOutputStream.SetLevel(compressionSettings.Level);
            }
            else
            {
                // Mutates the caller's settings once per instance. In parallel mode every archive
                // thread runs this on the same instance, so later calls keep the converted value.
                lock (ConvertedSettings)
                {
                    // The check and the add happen under one lock because Add throws when the key
                    // is already present, which two threads could otherwise both reach.
                    if (!ConvertedSettings.TryGetValue(compressionSettings, out _))
                    {
                        compressionSettings.Level = (int)ConvertToLz4Level(compressionSettings.Level);
                        ConvertedSettings.Add(compressionSettings, new object());
                    }
                }
            }
        }

        private static K4os.Compression.LZ4.LZ4Level ConvertToLz4Level(int compressionLevel)
        {
            // Levels 1 to 9 map to rising LZ4 levels, for example 1 to L00_FAST and 5 to L07_HC;
            // any other value, such as 0 or 12, falls back to L00_FAST.
            switch (compressionLevel)
            {
                case 1:
                    return K4os.Compression.LZ4.LZ4Level.L00_FAST;
                case 2:
                    return K4os.Compression.LZ4.LZ4Level.L03_HC;
                case 3:
                    return K4os.Compression.LZ4.LZ4Level.L05_HC;
                case 4:
                    return K4os.Compression.LZ4.LZ4Level.L06_HC;
                case 5:
                    return K4os.Compression.LZ4.LZ4Level.L07_HC;
                case 6:
                    return K4os.Compression.LZ4.LZ4Level.L09_HC;
                case 7:
                    return K4os.Compression.LZ4.LZ4Level.L10_OPT;
                case 8:
                    return K4os.Compression.LZ4.LZ4Level.L11_OPT;
                case 9:
                    return K4os.Compression.LZ4.LZ4Level.L12_MAX;
                default:
                    return K4os.Compression.LZ4.LZ4Level.L00_FAST;
            }
        }
    }
}
