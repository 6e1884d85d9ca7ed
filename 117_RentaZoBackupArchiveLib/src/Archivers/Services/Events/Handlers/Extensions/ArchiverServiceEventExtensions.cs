/*
 * Subscribes one handler's three methods to an archiver service's archive events and returns the
 * same service, so calls can be chained.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers.Extensions
{
    internal static class ArchiverServiceEventExtensions
    {
        internal static ArchiverService InitEvents(this ArchiverService archiverService, IArchiverServiceEventHandler events)
        {
            // If either argument is null nothing is subscribed and the service is returned
            // unchanged, which lets callers pass handlers that may be absent.
            if (archiverService != null && events != null)
            {
                archiverService.ArchiveProcessingStarted += events.ArchiverOnArchiveProcessingStarted;
                archiverService.ArchiveProcessingFailed += events.ArchiverOnArchiveProcessingFailed;
                archiverService.ArchiveProcessingEnded += events.ArchiverOnArchiveProcessingEnded;
            }
            return archiverService;
        }
    }
}
