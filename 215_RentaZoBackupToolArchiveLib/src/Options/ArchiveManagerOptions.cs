/*
 * Holds the settings for an archive run: handlers for trigger, archiver and archiver-service
 * events, a parallelism limit, a logger and a file system. It implements IArchiverOptions and
 * ICoreOptions so the shared registration helpers can read it.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Options.Core;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Options
{
    public class ArchiveManagerOptions : IArchiverOptions, ICoreOptions
    {
        public IArchiveTriggerEventHandler ArchiveTriggerEventHandler { get; set; }
        /// <summary>
        /// Both getter and setter are internal, so only code inside this library can supply or read
        /// the custom preprocessor.
        /// </summary>
        internal IPreprocessor Preprocessor { get; set; }
        public IArchiverEventHandler ArchiverEventHandler { get; set; }
        public IArchiverServiceEventHandler ArchiverServiceEventHandler { get; set; }
        public int MaxDegreeOfParallelism { get; set; }
        public ILogger Logger { get; set; }
        public IFileSystem FileSystem { get; set; }
    }
}
