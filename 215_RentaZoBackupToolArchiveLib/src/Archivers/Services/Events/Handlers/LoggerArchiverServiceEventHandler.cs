/*
 * Writes the service's archive events to an ILogger: start and end messages at information level,
 * and for a failure a warning with the archive name plus an error carrying the exception. Every
 * access is null-conditional, so a null logger makes each method do nothing and null args log
 * empty names.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Utils.ArgumentValidator;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers
{
    internal class LoggerArchiverServiceEventHandler : IArchiverServiceEventHandler
    {
        private readonly ILogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggerArchiverServiceEventHandler"/> class.
        /// </summary>
        /// <param name="logger">Logger to use.</param>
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
            // Passes the exception and its full text as the message; IsHandled is never set here,
            // so this handler alone never prevents a rethrow.
            logger?.LogError(args?.ThrownException, args?.ThrownException?.ToString());
        }

        public void ArchiverOnArchiveProcessingEnded(object sender, ArchiveProcessingEndedEventArgs args)
        {
            logger?.LogInformation($"Archive \"{args?.ArchiveName}\" processed in {args?.Duration}");
        }
    }
}
