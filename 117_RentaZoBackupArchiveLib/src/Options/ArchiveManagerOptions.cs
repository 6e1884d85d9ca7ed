/*
 * Carries the settings for an archive manager: the trigger, preprocessor and event handlers, the
 * parallelism limit, a logger and the file system abstraction. These are plain settable properties
 * with no defaults or validation, so unset ones stay null or 0.
 */
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Options.Core;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;

namespace RentaZo.Backup.ArchiveLib.Options
{
    public class ArchiveManagerOptions : IArchiverOptions
    {
        public IArchiveTriggerEventHandler ArchiveTriggerEventHandler { get; set; }
        public IPreprocessor Preprocessor { get; set; }
        public IArchiverEventHandler ArchiverEventHandler { get; set; }
        public IArchiverServiceEventHandler ArchiverServiceEventHandler { get; set; }
        public int MaxDegreeOfParallelism { get; set; }

        public ILogger Logger { get; set; }

        public IFileSystem FileSystem { get; set; }
    }
}
