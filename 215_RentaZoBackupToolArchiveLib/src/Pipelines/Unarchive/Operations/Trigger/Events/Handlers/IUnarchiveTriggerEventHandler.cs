using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Handlers
{
    /// <summary>
    /// Defines the event handlers for unarchive trigger events.
    /// </summary>
    public interface IUnarchiveTriggerEventHandler
    {
        /// <summary>
        /// Called when an unarchive operation is started.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data associated with the started unarchive operation.</param>
        void OnUnarchiveStarted(
            object sender,
            UnarchiveStartedEventArgs args);

        /// <summary>
        /// Called when an unarchive operation fails.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data describing the failed unarchive operation.</param>
        void OnUnarchiveFailed(
            object sender,
            UnarchiveFailedEventArgs args);

        /// <summary>
        /// Called when an unarchive operation ends.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data describing the ended unarchive operation.</param>
        void OnUnarchiveEnded(
            object sender,
            UnarchiveEndedEventArgs args);
    }
}
