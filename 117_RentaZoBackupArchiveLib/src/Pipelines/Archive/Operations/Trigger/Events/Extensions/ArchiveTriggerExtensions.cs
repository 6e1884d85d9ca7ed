/*
 * Connects a handler's three methods to an ArchiveTrigger's matching events and returns the
 * trigger for chaining. A null trigger or null handler leaves everything unchanged. Each call adds
 * a further subscription, even for a handler that is already attached.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Extensions
{
    internal static class ArchiveTriggerExtensions
    {
        public static ArchiveTrigger InitEvents(this ArchiveTrigger archiveTrigger, IArchiveTriggerEventHandler? archiveTriggerEventHandler)
        {
            if (archiveTrigger != null && archiveTriggerEventHandler != null)
            {
                archiveTrigger.ArchiveStarted += archiveTriggerEventHandler.OnArchiveStarted;
                archiveTrigger.ArchiveFailed += archiveTriggerEventHandler.OnArchiveFailed;
                archiveTrigger.ArchiveEnded += archiveTriggerEventHandler.OnArchiveEnded;
            }

            return archiveTrigger;
        }
    }
}
