using System.Linq;

namespace RentaZo.Backup.ArchiveLib.Utils
{
    internal static class ZipUtils
    {
        /// <summary>
        /// Makes a zip entry name: "/" separators, no leading separator and no "." segments, e.g.
        /// "./Projects\P1\a.txt" becomes "Projects/P1/a.txt". The archive root "./" stays "./".
        /// </summary>
        internal static string BuildCleanZipEntryName(string name)
        {
            var segments = name.Replace('\\', '/').Split('/').Where(s => s.Length > 0 && s != ".");
            var cleanName = string.Join("/", segments);
            return cleanName.Length == 0 ? "./" : cleanName;
        }
    }
}
