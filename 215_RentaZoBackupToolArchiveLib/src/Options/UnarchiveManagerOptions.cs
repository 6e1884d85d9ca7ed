/*
 * Holds the settings for an unarchive run. It matches the archive options except that it carries
 * an unarchive trigger handler and no preprocessor, and it implements the same two contracts so
 * the shared registration helpers accept it.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Options.Core;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Handlers;
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Options
{
    public class UnarchiveManagerOptions : IArchiverOptions, ICoreOptions
    {
        public IUnarchiveTriggerEventHandler UnarchiveTriggerEventHandler { get; set; }
        public IArchiverEventHandler ArchiverEventHandler { get; set; }
        public IArchiverServiceEventHandler ArchiverServiceEventHandler { get; set; }
        public int MaxDegreeOfParallelism { get; set; }
        public ILogger Logger { get; set; }
        public IFileSystem FileSystem { get; set; }
    }
}
