using System;

namespace RentaZo.Common
{
    /// <summary>
    /// Provides methods for handling Content Provider plugin paths.
    /// </summary>
    public static class CpPathHelper
    {
        /// <summary>
        /// Changing this character breaks parsing of content ids and import paths that were already
        /// stored.
        /// </summary>
        public const char ContentIdSeparator = ':';

        /// <summary>
        /// Creates an import path from the specified arguments.
        /// </summary>
        /// <param name="contentId">The identifier of the content.</param>
        /// <param name="version">The version information.</param>
        /// <returns>An import path.</returns>
        public static string GetImportPath(string contentId, string version)
        {
            // For example, "abc" and "7" give "abc:7". A content id may itself contain ':',
            // because parsing splits at the last separator.
            return contentId + CpPathHelper.ContentIdSeparator + version;
        }

        /// <summary>
        /// Parses the specified import path.
        /// </summary>
        /// <param name="importPath">The import path.</param>
        /// <returns>The content identifier part of the import path.</returns>
        public static string GetImportPathWithoutVersion(string importPath)
        {
            // Null, empty or whitespace input returns null rather than throwing.
            if (string.IsNullOrWhiteSpace(importPath))
            {
                return null;
            }

            // The last separator is used, so "a:b:7" yields "a:b".
            int index = importPath.LastIndexOf(CpPathHelper.ContentIdSeparator);
            // A separator at index 0 or 1 is not treated as a split point, and the whole string is
            // returned.
            if (index != -1 && index > 1)
            {
                // If there is a separator, and it is not right at the start then we return the first part
                return importPath.Substring(0, index);
            }

            // If there is no separator, or the separator is at the start (version is missing) then we return all
            return importPath;
        }

        /// <summary>
        /// Parses the specified content id.
        /// </summary>
        /// <param name="contentId">The content id.</param>
        /// <param name="importPath">The import path.</param>
        /// <param name="version">The version.</param>
        public static void GetImportPathAndVersion(string contentId, out string importPath, out string version)
        {
            // Remove the revision number from the main document's content id.
            int separatorIndx = contentId.LastIndexOf(CpPathHelper.ContentIdSeparator);
            // Null contentId throws NullReferenceException before reaching this check.
            if (separatorIndx == -1)
            {
                throw new Exception("The content id does not contain the expected separator. ContentId: '" + contentId + "'");
            }
            else if (separatorIndx == contentId.Length - 1)
            {
                throw new Exception("The content version is empty. ContentId: '" + contentId + "'");
            }

            // A separator at index 0 is accepted and gives an empty importPath. For example,
            // "a:b:7" gives "a:b" and "7".
            importPath = contentId.Substring(0, separatorIndx);
            version = contentId.Substring(separatorIndx + 1);
        }
    }
}
