/*
 * Maps the 1 to 9 compression level scale onto LZ4 levels, from the fast mode at 1 to the maximum
 * at 9; any other value, including 0, throws ArgumentOutOfRangeException.
 */
using System;
using K4os.Compression.LZ4;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class IntExtensions
    {
        public static LZ4Level ToLz4Level(this int compressionLevel)
        {
            return compressionLevel switch
            {
                1 => LZ4Level.L00_FAST,
                2 => LZ4Level.L03_HC,
                3 => LZ4Level.L05_HC,
                4 => LZ4Level.L06_HC,
                5 => LZ4Level.L07_HC,
                6 => LZ4Level.L09_HC,
                7 => LZ4Level.L10_OPT,
                8 => LZ4Level.L11_OPT,
                9 => LZ4Level.L12_MAX,
                _ => throw new ArgumentOutOfRangeException(nameof(compressionLevel)),
            };
        }
    }
}
