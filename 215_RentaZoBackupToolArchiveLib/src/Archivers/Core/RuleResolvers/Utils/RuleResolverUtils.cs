using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.ArchiveLib.Utils;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers.Utils;

/// <summary>
/// Util methods for archive and unarchive rule resolvers.
/// Especially it is usable for planning <see cref="ICapacityProcessor"/>
/// and the implementation of the <see cref="IArchiveRuleResolver"/> and <see cref="IUnarchiveRuleResolver"/>.
/// Not recommended to use it outside.
/// </summary>
internal static class RuleResolverUtils
{
    internal static string CutLz4ExtensionIfExist(string path)
    {
        // ChangeExtension with null removes only the last extension; for example "a.txt.lz4"
        // becomes "a.txt".
        return path.IsLz4Compressed() ? Path.ChangeExtension(path, null) : path;
    }

    /// <summary>
    /// Every given path would be examined and so assured, that the path would be root path of the <see cref="pathToExamine"/>.
    /// if at least one of them would be a root path, than it is true, false otherwise.
    /// </summary>
    public static bool ContainsMatchablePath(
        this List<string> paths,
        string pathToExamine,
        bool useAtlDirectorySeparatorChar
    )
    {
        return paths.Any(path => path.MatchRootPath(pathToExamine, true, useAtlDirectorySeparatorChar));
    }

    /// <summary>
    /// If the <see cref="mapEntries"/> is null or has no entries, it returns false.
    /// <br/>
    /// Otherwise uses the most matching map entry to get its destination and map files for archiving if <see cref="checkForArchiving"/> is true, otherwise
    /// it can map back file to be unarchived for unarchiving if <see cref="checkForArchiving"/> is false.
    /// <br/>
    /// Examples for mapping (forward) and unmapping (back):<br/>
    /// map back source 'memory/data' to destination 'disk' then a file in 'memory/data/init' gets '/disk/init'<br/>
    /// unmap source 'disk' to destination 'memory/data' then a file in '/disk/init' gets 'memory/data/init'<br/>
    /// This method is used for archiving and unarchiving.<br/>
    /// For more details check the most specific mapping approach.
    /// </summary>
    /// <param name="mapEntries">The map of source to destination.</param>
    /// <param name="sourcePathToExamine">Examine this source path by destination of map entry. <br/> See 'm' and 'n' in the example of the most specific mapping approach.</param>
    /// <param name="checkForArchiving">Has to be true that archiving forward mapping would be used, otherwise false for unarchiving back unmapping.</param>
    /// <param name="customDestination">The destination that would user instead of the originally provided location.</param>
    /// <returns>Possibility of custom destination.</returns>
    public static bool TryCreateCustomDestination(
        List<MapEntry>? mapEntries,
        string sourcePathToExamine,
        bool checkForArchiving, 
        out string? customDestination  
        
    )
    {
        if (mapEntries != null && mapEntries.Any())
        {
            // Archiving matches with native separators, while unarchiving matches with the
            // alternate separator used in zip entry names.
            MapEntry? longestMatchingMapEntry = mapEntries.GetLongestMatchingEntry(
                sourcePathToExamine, 
                useAltDirectorySeparatorChar: !checkForArchiving
            );

            if (longestMatchingMapEntry == null)
            {
                customDestination = null;
                return false;
            }
            
            // exact match in map
            if (longestMatchingMapEntry.Source == sourcePathToExamine)
            {
                customDestination = longestMatchingMapEntry.Destination;
                return true;
            }

            // most specific matching approach
            string fileSubPath = longestMatchingMapEntry.Source.GetDifferenceAsRelative(
                sourcePathToExamine,
                useAtlDirectorySeparatorChar: !checkForArchiving
            );
            // For example, map source 'memory/data' to 'disk' with the path 'memory/data/init'
            // gives the subpath 'init' and the result 'disk/init'.
            string mappedFilePath = Path.Combine(longestMatchingMapEntry.Destination, fileSubPath);
            
            customDestination = mappedFilePath;
            return true;
        }
            
        // no map entries found
        customDestination = null;
        return false;
    }

    /// <summary>
    /// Search for the longest root path matching entry within the given entries, by using the <see cref="PathUtils.MatchRootPath"/>
    /// to match root path.
    /// </summary>
    /// <param name="mapEntries">Map entries to be searched the entry, matching most with the <see cref="sourcePathToExamine"/>.</param>
    /// <param name="sourcePathToExamine">Find entry that matches most with the given path.</param>
    /// <param name="useAltDirectorySeparatorChar">Match path with alternative directiory separator.</param>
    /// <returns>Found map entry. If none matches any better, null is returned.</returns>
    private static MapEntry? GetLongestMatchingEntry(
        this List<MapEntry> mapEntries, 
        string sourcePathToExamine, 
        bool useAltDirectorySeparatorChar = false
    )
    {
        // ToDictionary throws if the same MapEntry instance appears twice; on ties in the count,
        // the earlier entry in the list wins, since the ordering is stable.
        KeyValuePair<MapEntry, int> longestMatchingRootPath = mapEntries
            .ToDictionary(entry => entry, entry => entry.Source.CountMatchingRootPathSegments(sourcePathToExamine, useAltDirectorySeparatorChar: useAltDirectorySeparatorChar))
            .OrderByDescending(entry => entry.Value)
            .FirstOrDefault();
    
        // A count of zero means no map source is a root of the path, so no mapping applies.
        if (longestMatchingRootPath.Value == 0) 
            return null;
    
        return longestMatchingRootPath.Key;
    }
}
