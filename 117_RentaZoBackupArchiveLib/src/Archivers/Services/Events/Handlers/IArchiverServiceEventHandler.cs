using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers
{
    /// <summary>
    /// Provides method definitions for when the archiver service triggers an event.
    /// </summary>
    public interface IArchiverServiceEventHandler
    {
        /// <summary>
        /// Specify what should happen when the processing of an archive has started.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnArchiveProcessingStarted(object sender, ArchiveProcessingStartedEventArgs args);

        /// <summary>
        /// Specify what should happen when the processing of an archive has failed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnArchiveProcessingFailed(object sender, ArchiveProcessingFailedEventArgs args);

        /// <summary>
        /// Specify what should happen when the processing of an archive has completed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args"></param>
        void ArchiverOnArchiveProcessingEnded(object sender, ArchiveProcessingEndedEventArgs args);
    }
}
