/*
 * Path helpers for Subversion repository paths, which use '/' on every platform. Combine trims '\'
 * and '/' from both ends of each part before joining, so it serves URLs and relative paths alike.
 * GetSegments and GetDirectoryName handle absolute URIs through System.Uri and fall back to plain
 * text handling otherwise. File name and extension queries defer to System.IO.Path.
 */
using System;
using System.IO;
using System.Linq;
using RentaZo.CP.Connectors.Interfaces;
using SharpSvn;
using Bridarix.Utils;

namespace RentaZo.CP.Connectors.SVN
{
    class SVNPathOperations : IPathOperations
    {
        #region IPathOperations Members

        private readonly char separatorChar = '/';
        #region IPathOperations Members

        public char SeparatorChar
        {
            get { return separatorChar; }
        }

        public string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                if (string.IsNullOrEmpty(path2))
                {
                    return String.Empty;
                }
                return path2;
            }
            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }
            return string.Format("{0}{1}{2}", Trim(path1), separatorChar, Trim(path2));
        }

        public string Combine(params string[] paths)
        {
            string ret = String.Empty;
            foreach (string s in paths)
            {
                // A left fold starting from an empty string, so null or empty parts are skipped:
                // ("a", "", "b") gives "a/b".
                ret = Combine(ret, s);
            }
            return ret;
        }

        public string[] GetSegments(string path)
        {
            Uri uri;

            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                // For an absolute URI, the path segments come from Uri and keep their trailing
                // '/', as in "/", "repo/", "a.txt"; relative paths are split and lose their
                // separators.
                return uri.Segments;
            }
            return path.Split(new[] { separatorChar }, StringSplitOptions.RemoveEmptyEntries).Where(l => !string.IsNullOrEmpty(l)).ToArray();
        }

        public string GetPathRoot(string path)
        {
            throw new NotSupportedException();
        }

        public string GetDirectoryName(string path)
        {
            if(string.IsNullOrEmpty(path)) return string.Empty;
            path = Trim(path);
            if (string.IsNullOrEmpty(path)) return string.Empty;
            try
            {
                Uri trgUri = new Uri(path, UriKind.Absolute);
                Uri parent = new Uri(trgUri, ".");
                return Trim(parent.ToString());
            }
            catch
            {
                // Text that is not an absolute URI makes the Uri constructor throw and ends up
                // here; the result uses '/' in place of backslashes.
                string ret = Trim(Path.GetDirectoryName(path));
                return ret.Replace('\\', '/');
            }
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

        public bool ValidatePath(string path)
        {
            SvnUriTarget target;
            // A path is valid when SharpSvn can parse it as a URI target.
            return SvnUriTarget.TryParse(path, out target);
        }

        #endregion
        #endregion

    }
}
