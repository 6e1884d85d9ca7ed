using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;


namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers
{
    /// <summary>
    /// Contract for handling archive trigger lifecycle events.
    /// </summary>
    public interface IArchiveTriggerEventHandler
    {
        /// <summary>
        /// Invoked when an archive operation has started.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data providing context about the started archive operation.</param>
        void OnArchiveStarted(
            object sender, 
            ArchiveStartedEventArgs args);

        /// <summary>
        /// Invoked when an archive operation has failed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data containing failure details and diagnostic information.</param>
        void OnArchiveFailed(
            object sender, 
            ArchiveFailedEventArgs args);

        /// <summary>
        /// Invoked when an archive operation has completed successfully.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event data providing results and metrics of the completed archive operation.</param>
        void OnArchiveEnded(
            object sender, 
            ArchiveEndedEventArgs args);
    }
}
