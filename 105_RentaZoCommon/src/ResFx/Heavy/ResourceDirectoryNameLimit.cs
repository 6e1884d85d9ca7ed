/*
 * Checks whether a resource directory, or a resource name under a root, leaves room for the
 * longest internal file name of a resource type within a 259-character path. Public members look
 * up that reserve per type through HeavyResourceInternalFileNameReserve and pass it to private
 * overloads that do the arithmetic. Trailing directory separators on the root or directory are
 * trimmed before measuring. One character is counted for the separator before the internal file.
 */
using System.IO;

namespace RentaZo.Common.ResFx.Heavy
{
    /// <summary>
    /// Resource location: &lt;resource data path&gt;\&lt;resource name&gt;\&lt;backing file&gt;
    /// (compile resources may add another level of nesting).
    /// Maximum location limit is 259 chars ( 260 including the trailing '\0').
    /// </summary>
    public static class ResourceDirectoryNameLimit
    {
        private const int MaxPath = 260; // Maximum is 259 chars (plus the trailing '\0').

        public const int MaxUsablePathLength = 259;

        /// <summary>
        /// Maximum length of &lt;resource name&gt;.
        /// </summary>
        public static int GetMaxNameLength(string resourceRootPath, HeavyResourceTypes resourceType)
        {
            return GetMaxNameLength(
                resourceRootPath,
                HeavyResourceInternalFileNameReserve.GetReserve(resourceType)
                );
        }

        public static bool Fits(string name, string resourceRootPath, HeavyResourceTypes resourceType)
        {
            // If name is itself rooted, Path.Combine returns it alone and the root is ignored.
            return PathFits( Path.Combine( resourceRootPath, name ), resourceType );
        }

        /// <summary>
        /// Throws <see cref="RentaZo.Common.UserException"/> with ID <paramref name="tooLongMessageResourceId"/> if
        /// <paramref name="resolvedName"/> cannot be accommodated under
        /// <paramref name="resourceRootPath"/>.
        /// </summary>
        public static void AssertFitsUnderRoot(
            string resolvedName, string resourceRootPath, HeavyResourceTypes resourceType,
            string tooLongMessageResourceId )
        {
            AssertFitsUnderRoot(
                resolvedName, resourceRootPath,
                HeavyResourceInternalFileNameReserve.GetReserve( resourceType ),
                tooLongMessageResourceId
                );
        }

        public static bool PathFits( string directoryPath, HeavyResourceTypes resourceType )
        {
            return PathFits(
                directoryPath,
                HeavyResourceInternalFileNameReserve.GetReserve( resourceType )
                );
        }

        public static int GetRequiredPathLength(string directoryPath, HeavyResourceTypes resourceType)
        {
            // Uses the untrimmed length, so a trailing separator counts here, unlike in PathFits.
            return directoryPath.Length + 1 + HeavyResourceInternalFileNameReserve.GetReserve(resourceType);
        }

        public static int MaxUsablePathLengthFor( HeavyResourceTypes resourceType )
        {
            return MaxUsablePathLengthFor(
                HeavyResourceInternalFileNameReserve.GetReserve( resourceType )
                );
        }

        /// <summary>
        /// Throws <see cref="ResourceDirectoryPathTooLongException"/> with ID <paramref name="tooLongMessageResourceId"/> if
        /// <paramref name="directoryPath"/> cannot accommodate the internal files that
        /// a <paramref name="resourceType"/> resource item requires.
        /// </summary>
        public static void AssertPathFits( string directoryPath, HeavyResourceTypes resourceType, string tooLongMessageResourceId = "Resource.NameTooLong" )
        {
            AssertPathFits(
                directoryPath,
                HeavyResourceInternalFileNameReserve.GetReserve( resourceType ),
                tooLongMessageResourceId
                );
        }

        private static int GetMaxNameLength( string resourceRootPath, int longestInternalFileNameLength )
        {
            // Example: reserve 20 and root C:\Data\ (trimmed to 7 characters) give 258 - 20 - 7 -
            // 1 = 230 characters for the name.
            return MaxUsablePathLengthFor( longestInternalFileNameLength )
                - resourceRootPath.TrimEnd( Path.DirectorySeparatorChar ).Length - 1; // +1 for the path separator char.
        }

        private static bool PathFits( string directoryPath, int longestInternalFileNameLength )
        {
            // A directory fits when trimmed length + 1 + reserve is at most 259; with reserve 20,
            // root C:\Data plus a 230-character name is 238 characters and fits, while 231
            // characters do not.
            return ( directoryPath.TrimEnd( Path.DirectorySeparatorChar ).Length + 1 // +1 for the path separator char.
                + longestInternalFileNameLength ) <= MaxUsablePathLength;
        }

        private static int MaxUsablePathLengthFor( int longestInternalFileNameLength )
        {
            // With reserve 20 this is 260 - 1 - 1 - 20 = 238, the same directory length that
            // PathFits accepts.
            return MaxPath - 1 - 1 - longestInternalFileNameLength; // -1 for trailing '\0', -1 for path separator.
        }

        private static void AssertFitsUnderRoot(
            string resolvedName, string resourceRootPath, int longestInternalFileNameLength,
            string tooLongMessageResourceId )
        {
            int maxNameLength = GetMaxNameLength( resourceRootPath, longestInternalFileNameLength );

            // The exception carries the actual name length and the allowed length as its two
            // message arguments.
            if ( resolvedName.Length > maxNameLength )
            {
                throw new UserException(
                    ExceptionMessageSources.ResourceData,
                    tooLongMessageResourceId,
                    resolvedName.Length.ToString(),
                    maxNameLength.ToString()
                    );
            }
        }

        private static void AssertPathFits(
            string directoryPath, int longestInternalFileNameLength, string tooLongMessageResourceId )
        {
            if ( !PathFits( directoryPath, longestInternalFileNameLength ) )
            {
                // The message reports the untrimmed directory length together with the limit from
                // MaxUsablePathLengthFor.
                throw new ResourceDirectoryPathTooLongException(
                    ExceptionMessageSources.ResourceData,
                    tooLongMessageResourceId,
                    directoryPath.Length.ToString(),
                    MaxUsablePathLengthFor( longestInternalFileNameLength ).ToString()
                    );
            }
        }
    }
}
