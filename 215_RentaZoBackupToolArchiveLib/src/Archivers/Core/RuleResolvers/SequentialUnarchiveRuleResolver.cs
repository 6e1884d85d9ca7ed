using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Utils.ArgumentValidator;
using RentaZo.Backup.Tool.ArchiveLib.Utils;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;

/// <inheritdoc cref="SequentialArchiveRuleResolver"/>
internal class SequentialUnarchiveRuleResolver : IUnarchiveRuleResolver
{
    private readonly List<Archive> archives;

    public SequentialUnarchiveRuleResolver(List<Archive> archives)
    {
        this.archives = archives;
    }

    public bool ShouldUnarchive(string entryName)
    {
        // The entry is stripped of ".lz4" first, so archive matching and rules see the original
        // file path.
        entryName = RuleResolverUtils.CutLz4ExtensionIfExist(entryName);
        
        Archive? archive = TryMatchEntryNameToArchive(entryName);
        if (archive == null) return false;

        if (archive.Include != null && archive.Include.Any() &&
            !archive.Include
                .Select(include => Path.Combine(archive.Source, include).BuildCleanZipEntryName())
                .ToList()
                .ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true))
            return false;

        // Exclude rules are applied only after include, so a path matching both is not unarchived.
        return archive.Exclude == null || !archive.Exclude.Any() ||
               !archive.Exclude
                   .Select(exclude => Path.Combine(archive.Source, exclude).BuildCleanZipEntryName())
                   .ToList()
                   .ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true);
    }

    public virtual bool ShouldUnarchive(string entryName, out Archive? archive)
    {
        entryName = RuleResolverUtils.CutLz4ExtensionIfExist(entryName);
        
        Archive? foundArchive = TryMatchEntryNameToArchive(entryName);
        if (foundArchive == null)
        {
            archive = null;
            return false;
        }

        if (foundArchive.Include != null && foundArchive.Include.Any() &&
            !foundArchive.Include
                .Select(include => Path.Combine(foundArchive.Source, include).BuildCleanZipEntryName())
                .ToList()
                .ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true))
        {
            archive = null;
            return false;
        }

        if (foundArchive.Exclude != null && foundArchive.Exclude.Any() &&
            foundArchive.Exclude
                .Select(exclude => Path.Combine(foundArchive.Source, exclude).BuildCleanZipEntryName())
                .ToList()
                .ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true))
        {
            archive = null;
            return false;
        }

        archive = foundArchive;
        return true;
    }

    public string CreateDestinationPath(string entryName)
    {
        entryName = RuleResolverUtils.CutLz4ExtensionIfExist(entryName);
        
        Archive? foundArchive = TryMatchEntryNameToArchive(entryName);
        // The caller is expected to have checked ShouldUnarchive first, so an entry with no owning
        // archive is treated as a misuse.
        if (foundArchive == null) throw new ArgumentException("foundArchive must not be null, because it has to belongs some archive at this point.");
            
        string entryPath;

        // Map sources are relative to the archive source, so they are turned into full entry names
        // before matching.
        var updatedRelativeMap = foundArchive.Map?
            .Select(
                entry => new MapEntry() 
                {
                    Source = Path.Combine(foundArchive.Source, entry.Source).BuildCleanZipEntryName(), 
                    Destination = entry.Destination
                }
            )
            .ToList();

        if (RuleResolverUtils.TryCreateCustomDestination(
                updatedRelativeMap,
                entryName,
                checkForArchiving: false,
                out var mappedPath))
        {
            entryPath = mappedPath;
        }
        else if (foundArchive.Source.Equals(entryName))
        {
            // When the whole source is a single entry, it is restored directly to the destination
            // path.
            entryPath = foundArchive.Destination;
        }
        else
        {
            entryPath = Path.Combine(
                foundArchive.Destination,
                foundArchive.Source.GetDifferenceAsRelative(entryName, useAtlDirectorySeparatorChar: true)
            );
        }

        return entryPath.ValidateFullPath();
    }

    /// <summary>
    /// The given entryName matches only one archive if their root paths are matching.
    /// <br/>
    /// If more than one match, the request is invalid, because it could mean you try unarchiving unnested archives.<br/>
    /// E.g there were two archive requests with source paths: '/data/logs' and '/data/logs/archive', and their zip would contain:
    /// <em>logs/example.log</em> and <em>logs/archive/example.log</em>. If they would added as separate requests, it would overlap!<br/>
    /// Archives should be unnested without collisions, otherwise it would be nested in zip and 
    /// unarchiving it would be considered an invalid request.
    /// </summary>
    /// <param name="entryName">To be found archive. The entry path of a zipEntry.</param>
    /// <returns>The found <see cref="Archive"/> if found any, otherwise null.</returns>
    /// <exception cref="ArgumentException">If more than one archive matching the given 'entryName'</exception>
    private Archive? TryMatchEntryNameToArchive(string entryName)
    {
        // Matching on the root path means nested sources such as 'logs' and 'logs/archive' both
        // match one entry; that case throws below.
        List<Archive> matches = archives.FindAll(archive => archive.Source.MatchRootPath(entryName, true, true));
        if (matches.Count > 1)
            throw new ArgumentException($"More than one archive has the same source root that matching with: " +
                                        $"{entryName}. Do not nest the archives into each other!");
        if (matches.Count == 0)
            return null;

        return matches.First();
    }
}
