/*
 * Subscribes a handler's three methods to a service's three events and returns the service, so
 * calls can chain. A null service or handler is left as is, and calling it again subscribes the
 * handler again.
 */
using RentaZo.Utils.ArgumentValidator;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers.Extensions
{
    internal static class ArchiverServiceEventExtensions
    {
        internal static ArchiverService InitEvents(this ArchiverService archiverService, IArchiverServiceEventHandler events)
        {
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
