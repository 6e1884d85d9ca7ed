/*
 * Declares three sender-and-args callbacks: one for an unarchive run's start, one for its failure
 * with the thrown exception, and one for its end with the duration.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Handlers
{
    public interface IUnarchiveTriggerEventHandler
    {
        void OnUnarchiveStarted(object sender, UnarchiveStartedEventArgs args);
        void OnUnarchiveFailed(object sender, UnarchiveFailedEventArgs args);
        void OnUnarchiveEnded(object sender, UnarchiveEndedEventArgs args);
    }
}
