using System.Linq;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// A document's export path as a zip entry name (214's ZipExportedFilesInHierarchy): '/' as the separator,
        /// without a drive, empty, "." or ".." parts, so the entry stays inside the archive.
        /// </summary>
        public static string GetFilePathInZip(string path)
        {
            string[] parts = path.Replace('\\', '/').Split('/');
            return string.Join("/", parts.Where((p, i) => p.Length > 0 && p != "." && p != ".." && !(i == 0 && p.EndsWith(":"))));
        }
    }
}
