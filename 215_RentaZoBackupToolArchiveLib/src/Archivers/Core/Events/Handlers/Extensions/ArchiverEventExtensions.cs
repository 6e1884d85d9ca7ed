namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers.Extensions
{
    /// <summary>
    /// Provides extension methods for initializing event handling for an <see cref="Archiver"/> instance.
    /// </summary>
    internal static class ArchiverEventExtensions
    {
        /// <summary>
        /// Initializes event handling for the supplied <paramref name="archiver"/> using the given
        /// <paramref name="events"/> handler.
        /// </summary>
        /// <param name="archiver">The <see cref="Archiver"/> whose events will be subscribed.</param>
        /// <param name="events">An object implementing <see cref="IArchiverEventHandler"/> to handle
        /// the archiver's events.</param>
        /// <returns>The same <paramref name="archiver"/> instance, enabling fluent chaining.</returns>
        internal static Archiver InitEvents(this Archiver archiver, IArchiverEventHandler events)
        {
            // A null archiver or handler is ignored rather than thrown on, so callers may pass an
            // optional handler and still chain the result.
            if (archiver != null && events != null)
            {
                // Each call adds another subscription, so calling this twice with the same handler
                // makes every event reach it twice.
                archiver.FileProcessingStarted += events.ArchiverOnFileProcessingStarted;
                archiver.FileProcessingFailed += events.ArchiverOnFileProcessingFailed;
                archiver.FileProcessingEnded += events.ArchiverOnFileProcessingEnded;
            }

            // Returned even when nothing was subscribed, including when it is null.
            return archiver;
        }
    }
}
