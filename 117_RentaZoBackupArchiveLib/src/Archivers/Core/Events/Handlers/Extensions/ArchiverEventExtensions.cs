/*
 * Subscribes an event handler's three methods to an archiver's file events and returns that same
 * archiver, so the call can be chained.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers.Extensions
{
    internal static class ArchiverEventExtensions
    {
        internal static Archiver InitEvents(this Archiver archiver, IArchiverEventHandler events)
        {
            // If either argument is null, nothing is subscribed. Calling this twice subscribes
            // twice, so each callback fires twice.
            if (archiver != null && events != null)
            {
                archiver.FileProcessingStarted += events.ArchiverOnFileProcessingStarted;
                archiver.FileProcessingFailed += events.ArchiverOnFileProcessingFailed;
                archiver.FileProcessingEnded += events.ArchiverOnFileProcessingEnded;
            }

            return archiver;
        }
    }
}
