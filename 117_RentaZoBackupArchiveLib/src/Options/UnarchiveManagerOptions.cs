/*
 * Carries the settings for unarchiving: the trigger, archiver and service event handlers, the
 * parallelism limit, a logger and the file system abstraction. Unlike the archive options it has
 * no preprocessor, and unset properties stay null or 0.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Options.Core;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Handlers;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Options
{
    public class UnarchiveManagerOptions : IArchiverOptions
    {
        public IUnarchiveTriggerEventHandler UnarchiveTriggerEventHandler { get; set; }
        public IArchiverEventHandler ArchiverEventHandler { get; set; }
        public IArchiverServiceEventHandler ArchiverServiceEventHandler { get; set; }
        public int MaxDegreeOfParallelism { get; set; }

        public ILogger Logger { get; set; }

        public IFileSystem FileSystem { get; set; }
    }
}
