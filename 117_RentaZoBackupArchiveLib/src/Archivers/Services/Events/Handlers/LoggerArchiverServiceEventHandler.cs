/*
 * Writes archive start, failure and completion to an ILogger, using null-conditional calls so that
 * a null logger or null event args produce no exception.
 */
using Microsoft.Extensions.Logging;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers
{
    internal class LoggerArchiverServiceEventHandler : IArchiverServiceEventHandler
    {
        private readonly ILogger logger;
        public LoggerArchiverServiceEventHandler(ILogger logger)
        {
            this.logger = logger;
        }
        public void ArchiverOnArchiveProcessingStarted(object sender, ArchiveProcessingStartedEventArgs args)
        {
            logger?.LogInformation($"Start processing archive \"{args?.ArchiveName}\"");
        }

        public void ArchiverOnArchiveProcessingFailed(object sender, ArchiveProcessingFailedEventArgs args)
        {
            logger?.LogWarning($"Processing failed for archive \"{args?.ArchiveName}\"");
            // Logs the exception itself together with its full ToString text as the message, after
            // the warning that names the archive.
            logger?.LogError(args?.ThrownException, args?.ThrownException?.ToString());
        }

        public void ArchiverOnArchiveProcessingEnded(object sender, ArchiveProcessingEndedEventArgs args)
        {
            logger?.LogInformation($"Archive \"{args?.ArchiveName}\" processed in {args?.Duration}");
        }
    }
}
