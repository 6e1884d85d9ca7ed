using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers
{
    /// <summary>
    /// Provides method definitions for when the <see cref="Archiver"/> triggers an event.
    /// </summary>
    public interface IArchiverEventHandler
    {
        /// <summary>
        /// Specify what should happen when the processing of a file has started.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnFileProcessingStarted(object sender, FileProcessingStartedEventArgs args);

        /// <summary>
        /// Specify what should happen when the processing of a file has failed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnFileProcessingFailed(object sender, FileProcessingFailedEventArgs args);

        /// <summary>
        /// Specify what should happen when the processing of a file has completed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnFileProcessingEnded(object sender, FileProcessingEndedEventArgs args);
    }
}
