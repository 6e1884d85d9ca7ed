using System.Linq;

namespace RentaZo.CP.Connectors.Git.GitClient
{
    internal static class FileNameUtil
    {
        /// <summary>
        /// A path inside a git tree: '/'-separated names, none empty, "." or "..", and no NUL
        /// character. "docs/a.txt" is valid; "/docs", "docs//a.txt" and "../a.txt" are not.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            return !string.IsNullOrEmpty(path) &&
                   path.Split('/').All(s => s.Length != 0 && s != "." && s != ".." && s.IndexOf('\0') < 0);
        }
    }
}
