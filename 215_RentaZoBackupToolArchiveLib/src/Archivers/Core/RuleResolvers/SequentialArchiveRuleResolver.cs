using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Utils.ArgumentValidator;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers.Utils;
using RentaZo.Backup.Tool.ArchiveLib.Utils;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.RuleResolvers;

/// <summary>
/// Resolves the rules for sequential archiving which is a bit more complex than <see cref="ParallelArchiveRuleResolver"/>.
/// <br/>
/// Example for sequential unzipping is follows:<br/>
/// Consider we have a single backup request that was the following <br/>
/// -> <sourcePath>/logs/example.log (till '/data/logs/example.log')<br/>
/// -> <sourcePath>/temp ('/data/temp')<br/>
/// <br/>
/// like:<br/>
/// (disk) -- (memory) -- (cpu) -- (memory) -- (disk) -- (memory) -- (cpu) -- (memory) -- (disk)<br/>
/// '/data/logs/example.log' -> zipped logs -> zip(logs).zip (loaded memory), ('/data/temp') -> zipped temp -> zip(temp).zip (fully in memory) -> | &lt;-- single zip file in memory <br/>
/// <br/>
/// Now we have a single backup file, a 'BACKUP_ALL-XYZ.zip' in memory.<br/>
/// Scenario: We are only interested in 'logs'. We do it by using <see cref="ZipInputStream"/><br/>
/// ('/data/backup/BACKUP_ALL-XYZ.zip') -> [backup loaded in memory] -> loaded backup is indexable (indexInMemory) ->
/// zip(logs) within zipInputStream (memory) -> [entry extracted by index] -> zip(logs) loaded in memory (memory) -> 
/// [zip directed unzipped - unarchived] -> logs loaded in memory (memory) -> [logs are restored] -> ('/data/logs/example.log')<br/>
/// <br/>
/// As you can see. Entries are read consecutive from the backup file. Matching the given
/// include and excluded entries (if unarchived) to handle it.<br/>
/// This processing style (sequential), cause a miscommunication for source path and destination path, if not handled.<br/>
/// For more details check the documentation of the <see cref="ParallelArchiveRuleResolver"/>.<br/>
/// </summary>
internal class SequentialArchiveRuleResolver : IArchiveRuleResolver
{
    private readonly Archive archive;

    public SequentialArchiveRuleResolver(Archive archive)
    {
        this.archive = archive;
    }

    public bool ShouldArchive(string filePath)
    {
        ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

        if (archive.Include != null && archive.Include.Any() &&
            !archive.Include.ContainsMatchablePath(filePath, useAtlDirectorySeparatorChar: false))
        {
            return false;
        }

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

        string relativeFilePath;

        if (RuleResolverUtils.TryCreateCustomDestination(
                archive.Map,
                filePath,
                checkForArchiving: true,
                out var mappedPath
            ))
        {
            relativeFilePath = mappedPath;
        }
        else if (archive.Source.Equals(filePath))
        {
            // When the source is a single file, the path relative to itself would be empty, so the
            // file name is used instead.
            relativeFilePath = Path.GetFileName(filePath);
        }
        else
        {
            relativeFilePath = archive.Source.GetDifferenceAsRelative(filePath, useAtlDirectorySeparatorChar: false); 
        }

        // Entry names are prefixed with the archive destination, so the requests can share one zip
        // without their entries colliding.
        return Path.Combine(archive.Destination, relativeFilePath).BuildCleanZipEntryName();
    }
}
