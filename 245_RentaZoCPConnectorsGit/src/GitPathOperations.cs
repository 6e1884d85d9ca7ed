using System;
using System.IO;
using System.Linq;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Git.GitClient;

namespace RentaZo.CP.Connectors.Git
{
    /// <summary>
    /// Paths of the Git connector: the repository URL followed by '/'-separated names in the
    /// branch's tree. Written from the director's interface (IPathOperations); no part holds it.
    /// </summary>
    class GitPathOperations : IPathOperations
    {
        public char SeparatorChar
        {
            get { return '/'; }
        }

        public string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
                return path2 ?? string.Empty;
            if (string.IsNullOrEmpty(path2))
                return path1;
            return Trim(path1) + SeparatorChar + Trim(path2);
        }

        public string Combine(params string[] paths)
        {
            return paths.Aggregate(string.Empty, Combine);
        }

        public string[] GetSegments(string path)
        {
            return path.Split(new[] { SeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string GetPathRoot(string path)
        {
            throw new NotSupportedException();
        }

        public string GetDirectoryName(string path)
        {
            path = Trim(path ?? string.Empty);
            int i = path.LastIndexOf(SeparatorChar);
            return i < 0 ? string.Empty : path.Substring(0, i);
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public string GetFileExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public string Trim(string path)
        {
            return path.Trim(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
        }

        /// <summary>
        /// A path inside the tree, as git accepts it.
        /// </summary>
        public bool ValidatePath(string path)
        {
            return FileNameUtil.IsValidPath(path);
        }
    }
}
