/*
 * Options contract holding two nullable event handlers, one for per-file archiver events and one
 * for archive-level service events, plus a parallelism limit.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers;

namespace RentaZo.Backup.Tool.ArchiveLib.Options.Core
{
    public interface IArchiverOptions
    {
        IArchiverEventHandler? ArchiverEventHandler { get; set; }
        IArchiverServiceEventHandler? ArchiverServiceEventHandler { get; set; }        

        int MaxDegreeOfParallelism { get; set; }
    }
}
