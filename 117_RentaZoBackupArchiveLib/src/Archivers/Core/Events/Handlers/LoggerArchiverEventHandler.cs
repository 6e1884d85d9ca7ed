/*
 * Turns archiver file events into log lines: debug on start and end, and on failure a warning
 * followed by an error that carries the exception. With a null logger, every handler does nothing.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers
{
    internal class LoggerArchiverEventHandler : IArchiverEventHandler
    {
        private readonly ILogger logger;

        public LoggerArchiverEventHandler(ILogger logger)
        {
            this.logger = logger;
        }

        public void ArchiverOnFileProcessingStarted(object sender, FileProcessingStartedEventArgs args)
        {
            // A null args still logs, with an empty name between the quotes, because interpolating
            // null yields an empty string.
            logger?.LogDebug($"Start processing file \"{args?.Filename}\"");
        }

        public void ArchiverOnFileProcessingFailed(object sender, FileProcessingFailedEventArgs args)
        {
            logger?.LogWarning($"Processing failed for file \"{args?.Filename}\"");
            logger?.LogError(args?.ThrownException, args?.ThrownException?.ToString());
        }

        public void ArchiverOnFileProcessingEnded(object sender, FileProcessingEndedEventArgs args)
        {
            // Filesize is printed as a byte count and Duration in TimeSpan's default format.
            logger?.LogDebug(
                $"File \"{args?.Filename}\" ({args?.Filesize} bytes) processed in {args?.Duration}");
        }
    }
}
