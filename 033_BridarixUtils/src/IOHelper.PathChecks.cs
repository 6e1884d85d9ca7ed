using System;
using System.IO;
using System.Linq;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// The destination folder joined with a name read from an archive; a name that would land outside the folder
        /// ("..\..\x.txt", a rooted name) is refused with an ArgumentException (120's UnzipProjectHelper, backup restore).
        /// </summary>
        public static string CombineWithoutParentTraversal(string destinationFolderPath, string entryName)
        {
            string fullPath = Path.GetFullPath(Path.Combine(destinationFolderPath, entryName));
            string fullFolder = Path.GetFullPath(destinationFolderPath + Path.DirectorySeparatorChar);
            if (!fullPath.StartsWith(fullFolder))
                throw new ArgumentException("The provided ZIP file contains a malicious filename", nameof(entryName));
            return fullPath;
        }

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
        /// The paths without the folders all of them start with (compared case-insensitively), one result per path in
        /// the same order: "C:\p\a\x.doc" and "C:\p\b\y.doc" give "a\x.doc" and "b\y.doc"; a single path keeps its file
        /// name only; paths with no common folder are returned whole (214's ZipExportedFilesInHierarchy, 120's SPAlertsViewModel).
        /// </summary>
        public static string[] GetRelativePathsUsingLongestCommonPrefix(string[] paths)
        {
            char[] separators = { '\\', '/' };
            string[][] parts = paths.Select(p => p.Split(separators)).ToArray();
            // Only folders count: the last part (the file name) is never removed.
            int common = parts.Length == 0 ? 0 : parts.Min(p => p.Length - 1);
            for (int n = 0; n < common; n++)
            {
                if (parts.Any(p => !string.Equals(p[n], parts[0][n], StringComparison.OrdinalIgnoreCase)))
                {
                    common = n;
                    break;
                }
            }
            return paths.Select((p, i) => p.Substring(parts[i].Take(common).Sum(s => s.Length + 1))).ToArray();
        }
    }
}
