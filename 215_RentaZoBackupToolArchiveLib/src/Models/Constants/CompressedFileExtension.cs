/*
 * Lists the file extensions, with leading dots, that CompressionSettings uses as its default
 * IncompressibleExtensions.
 */
using System.Collections.Generic;

namespace RentaZo.Backup.Tool.ArchiveLib.Models.Constants
{
    internal static class CompressedFileExtension
    {
        public const string Zip = ".zip";
        public const string Rar = ".rar";
        public const string SevenZip = ".7zip";
        public const string LZ4 = ".lz4";
        public const string Mqout = ".mqout";
        public const string Mqarch = ".mqarch";
        public const string Bak = ".bak";
        public const string Mdf = ".mdf";

        private static readonly HashSet<string> AllExtensions = new HashSet<string>
        {
            Zip,
            Rar,
            SevenZip,
            LZ4,
            Mqout,
            Mqarch,
            Bak,
            Mdf,
        };

        /// <summary>
        /// Returns the same set instance on every call, so a change made through it affects every
        /// later caller; lookups use the set's default case-sensitive comparison.
        /// </summary>
        internal static HashSet<string> GetAll()
        {
            return AllExtensions;
        }
    }
}
