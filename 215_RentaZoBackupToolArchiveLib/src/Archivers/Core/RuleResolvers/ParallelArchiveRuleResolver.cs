using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Utils.ArgumentValidator;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Utils;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;

/// <summary>
/// Resolves the rules for parallel archiving.
/// <br/>
/// Do NOT use it, if the archiving requests are sequential! Use <see cref="SequentialArchiveRuleResolver"/> instead!
/// <br/>
/// Resolvers for sequential archiving are necessary because of unhandled cases if we check the archiving requests alone.<br/>
/// For example if we have multiple archiving requests like. Let ˙assume the same request already have been processed:<br/>
/// Case A: first request: <sourcePath>/A/B to <destinationPath>/C, second request: <sourcePath>/A to <destinationPath>/D<br/>
/// => C would become D, by using <see cref="ParallelArchiveRuleResolver"/><br/>
/// Case B: first request: <sourcePath>/A to <destinationPath>/D, second request: <sourcePath>/A/B to <destinationPath>/C<br/>
/// => C would become D/B by using <see cref="ParallelArchiveRuleResolver"/> which is definitely not intended!<br/>
/// </summary>
internal class ParallelArchiveRuleResolver : IArchiveRuleResolver, IUnarchiveRuleResolver
{
    private readonly Archive archive;

    public ParallelArchiveRuleResolver(Archive archive)
    {
        this.archive = archive;
    }

    public bool ShouldArchive(string filePath)
    {
        ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

        // An empty or null include list means everything is included; otherwise the path must fall
        // under one of the include roots.
        if (archive.Include != null && archive.Include.Any() &&
            !archive.Include.ContainsMatchablePath(filePath, useAtlDirectorySeparatorChar: false))
        {
            return false;
        }

        // Exclude is checked after include, so a path matched by both is skipped.
        if (archive.Exclude != null && archive.Exclude.Any() &&
            archive.Exclude.ContainsMatchablePath(filePath, useAtlDirectorySeparatorChar: false))
        {
            return false;
        }

        return true;
    }

    public string CreateEntryName(string filePath)
    {
        ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));
        
        // A map rule takes priority; otherwise the entry name is the path relative to the archive
        // source.
        string relativeFilePath = RuleResolverUtils.TryCreateCustomDestination(
                archive.Map, 
                filePath,
                checkForArchiving: true,
                out var mappedPath
            ) ? 
            mappedPath : 
            archive.Source.GetDifferenceAsRelative(filePath, useAtlDirectorySeparatorChar: false);

        return relativeFilePath.BuildCleanZipEntryName();
    }

    public bool ShouldUnarchive(string entryName)
    {
        ArgumentValidator.Instance.AssertNotNullOrEmpty(entryName, nameof(entryName));
        // Rules are written against original names, so the ".lz4" suffix is removed before
        // matching.
        entryName = RuleResolverUtils.CutLz4ExtensionIfExist(entryName);
        
        if (archive.Include != null && archive.Include.Any() &&
            !archive.Include.ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true))
        {
            return false;
        }

        if (archive.Exclude != null && archive.Exclude.Any() &&
            archive.Exclude.ContainsMatchablePath(entryName, useAtlDirectorySeparatorChar: true))
        {
            return false;
        }

        return true;
    }

    public string CreateDestinationPath(string entryName)
    {
        ArgumentValidator.Instance.AssertNotNullOrEmpty(entryName, nameof(entryName));
        entryName = RuleResolverUtils.CutLz4ExtensionIfExist(entryName);
        
        string entryPath = RuleResolverUtils.TryCreateCustomDestination(
                archive.Map,
                entryName,
                checkForArchiving: false,
                out var mappedPath
            )
            ? mappedPath
            : Path.Combine(archive.Destination, entryName);

        // The resolved path is passed through ValidateFullPath before the caller writes to it.
        return entryPath.ValidateFullPath();
    }

}
