using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers
{
    /// <summary>
    /// Handler for events raised by archiver service.
    /// </summary>
    public interface IArchiverServiceEventHandler
    {
        /// <summary>
        /// Called when archive processing starts.
        /// </summary>
        void ArchiverOnArchiveProcessingStarted(
            object sender, 
            ArchiveProcessingStartedEventArgs args);

        /// <summary>
        /// Called when archive processing fails.
        /// </summary>
        void ArchiverOnArchiveProcessingFailed(
            object sender,  
            ArchiveProcessingFailedEventArgs args);

        /// <summary>
        /// Called when archive processing ends successfully.
        /// </summary>
        void ArchiverOnArchiveProcessingEnded(
            object sender,   
            ArchiveProcessingEndedEventArgs args);
    }
}
