/*
 * Resolves where a source path should go by looking it up in a list of map entries. The entry
 * whose Source covers the most leading path segments wins, and the remainder of the path after
 * that Source is appended to the entry's Destination. When archiving, paths are split on the
 * platform separator; otherwise '/' is used, as in zip entry names.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RentaZo.Backup.ArchiveLib.Models;

namespace RentaZo.Backup.ArchiveLib.Extensions
{
    internal static class MapEntryExtensions
    {
        public static bool TryCreateCustomDestination(
            this List<MapEntry> mapEntries,
            string sourcePathToCheck,
            bool checkForArchiving,
            out string customDestination,
            IFileSystem fileSystem)
        {
            if (mapEntries != null && mapEntries.Any())
            {
                // Example with '/' separators: entries 'a' to 'x' and 'a/b' to 'y' with path
                // 'a/b/c.txt' score 1 and 2, so 'a/b' wins and the result is 'y' combined with
                // 'c.txt'.
                MapEntry matchingMapEntry = mapEntries.GetLongestMatchingEntry(sourcePathToCheck, fileSystem, !checkForArchiving);

                if (matchingMapEntry == null)
                {
                    customDestination = null;
                    return false;
                }

                // An exact match returns Destination unchanged and skips GetDifferenceAsRelative,
                // which throws when the path is not longer than the root.
                if (matchingMapEntry.Source == sourcePathToCheck)
                {
                    customDestination = matchingMapEntry.Destination;
                    return true;
                }

                string difference = fileSystem.Path.GetDifferenceAsRelative(
                    matchingMapEntry.Source,
                    sourcePathToCheck,
                    !checkForArchiving);

                customDestination = fileSystem.Path.Combine(matchingMapEntry.Destination, difference);
                return true;
            }

            customDestination = null;
            return false;
        }

        private static MapEntry GetLongestMatchingEntry(
            this List<MapEntry> mapEntries,
            string sourcePathToCheck,
            IFileSystem fileSystem,
            bool useAltDirectorySeparatorChar = false)
        {
            // MapEntry is keyed by reference, so listing the same object twice makes ToDictionary
            // throw; OrderByDescending is stable, so on a tie the earlier entry wins.
            var mapWithEqualityByMatchingSegmentsCount = mapEntries
                                                            .ToDictionary(entry => entry, entry =>
                                                                fileSystem.Path.CountMatchingRootPathSegments(
                                                                    entry.Source,
                                                                    sourcePathToCheck,
                                                                    useAltDirectorySeparatorChar))
                                                            .OrderByDescending(entry => entry.Value)
                                                            .FirstOrDefault();

            // A zero count means no entry Source is a full segment prefix of the path, so there is
            // no match.
            if (mapWithEqualityByMatchingSegmentsCount.Value == 0)
            {
                return null;
            }

            return mapWithEqualityByMatchingSegmentsCount.Key;
        }
    }
}
