/*
 * Subscribes a handler's three callbacks to a trigger's started, failed and ended events, does
 * nothing when either argument is null, and returns the trigger so calls can be chained.
 */
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Extensions
{
    internal static class ArchiveTriggerExtensions
    {
        public static ArchiveTrigger InitEvents(this ArchiveTrigger archiveTrigger, IArchiveTriggerEventHandler archiveTriggerEventHandler)
        {
            // Calling this twice with one handler subscribes twice, so each event then reaches the
            // handler twice.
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
