/*
 * Declares three sender-and-args callbacks: one for an archive run's start, one for its failure
 * with the exception, and one for its end with the duration.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers
{
    public interface IArchiveTriggerEventHandler
    {
        void OnArchiveStarted(object sender, ArchiveStartedEventArgs args);
        void OnArchiveFailed(object sender, ArchiveFailedEventArgs args);
        void OnArchiveEnded(object sender, ArchiveEndedEventArgs args);
    }
}
