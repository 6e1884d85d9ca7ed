using System;
using System.IO;
using System.Linq;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Whether the text is a rooted path with no character a path can't hold (120's LocationControl, temp folder).
        /// </summary>
        public static bool IsAbsolutePathValid(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Path.IsPathRooted(path))
                return false;
            try
            {
                Path.GetFullPath(path);
                return true;
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the path is on a network share: a UNC path, or a path on a network drive (120's project restore skips
        /// the free-space check there).
        /// </summary>
        public static bool IsNetworkPath(string path)
        {
            if (path.StartsWith(@"\\") || path.StartsWith("//"))
                return true;
            string root = Path.GetPathRoot(path);
            return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
        }

        /// <summary>
        /// The paths without the folders all of them start with (compared case-insensitively), one result per path in
        /// the same order: "C:\p\a\x.doc" and "C:\p\b\y.doc" give "a\x.doc" and "b\y.doc"; a single path keeps its file
        /// name only; paths with no common folder are returned whole (214's ZipExportedFilesInHierarchy, 120's SPAlertsViewModel).
        /// </summary>
        public static string[] GetRelativePathsUsingLongestCommonPrefix(string[] paths)
        {
            // Only folders count: the last part (the file name) is never removed. The separators are kept as they are
            // (zip entry names use '/'), so the common folder's length is cut off.
            char[] separators = { '\\', '/' };
            int common = Utils.PathHelper.GetLongestCommonDirectory(paths.Select(p => p.Substring(0, Math.Max(0, p.LastIndexOfAny(separators)))).ToArray()).Length;
            return paths.Select(p => common == 0 ? p : p.Substring(common + 1)).ToArray();
        }
    }
}
