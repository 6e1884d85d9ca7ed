/*
 * Lists extensions of already compressed or backup formats and exposes them as one
 * case-insensitive set, which CompressionSettings uses as its default incompressible list. All
 * returns the same shared set on every call.
 */
using System.Collections.Generic;

namespace RentaZo.Backup.ArchiveLib.Models.Constants
{
    public static class CompressedFileExtension
    {
        public const string Zip = ".zip";
        public const string Rar = ".rar";
        public const string SevenZip = ".7zip";
        public const string LZ4 = ".lz4";
        public const string Mqout = ".mqout";
        public const string Mqarch = ".mqarch";
        public const string Bak = ".bak";
        public const string Mdf = ".mdf";

        /// <summary>
        /// OrdinalIgnoreCase makes lookups such as '.ZIP' or '.Bak' match.
        /// </summary>
        private static readonly HashSet<string> AllExtensions = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
        {
            Zip,
            Rar,
            SevenZip,
            LZ4,
            Mqout,
            Mqarch,
            Bak,
            Mdf
        };

        public static IEnumerable<string> All() => AllExtensions;
    }
}
