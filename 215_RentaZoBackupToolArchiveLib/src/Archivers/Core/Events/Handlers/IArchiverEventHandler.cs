using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers
{
    /// <summary>
    /// Defines handlers for events raised by the archiver during file processing.
    /// Implementers should handle signals for start, success (end) and failure of file processing.
    /// </summary>
    public interface IArchiverEventHandler
    {
        /// <summary>
        /// Called when processing of a file or entry begins.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">Event data containing information about the file that started processing.</param>
        void ArchiverOnFileProcessingStarted(
            object sender, 
            FileProcessingStartedEventArgs args);

        /// <summary>
        /// Called when processing of a file or entry fails due to an exception or error.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">Event data containing information about the file and the exception that caused the failure.</param>
        void ArchiverOnFileProcessingFailed(
            object sender,   
            FileProcessingFailedEventArgs args);

        /// <summary>
        /// Called when processing of a file or entry has completed successfully.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">Event data containing information about the processed file and any relevant metrics.</param>
        void ArchiverOnFileProcessingEnded(
            object sender,   
            FileProcessingEndedEventArgs args);
    }
}
