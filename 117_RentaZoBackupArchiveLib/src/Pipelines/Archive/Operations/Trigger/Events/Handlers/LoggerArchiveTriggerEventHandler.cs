/*
 * Writes the trigger's events to an optional ILogger and does nothing when no logger was given.
 * The start event logs two information entries, the second with the estimated size in bytes. A
 * failure logs a warning and then an error that carries the exception, with its full text as the
 * message. The end event logs the duration.
 */
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers
{
    internal class LoggerArchiveTriggerEventHandler : IArchiveTriggerEventHandler
    {
        private readonly ILogger? logger;

        public LoggerArchiveTriggerEventHandler(ILogger? logger)
        {
            this.logger = logger;
        }

        public void OnArchiveStarted(object? sender, ArchiveStartedEventArgs args)
        {
            logger?.LogInformation("Archiving started...");
            logger?.LogInformation($"Total estimated size which will be archived is '{args?.TotalEstimatedUnarchivedSize}' bytes");
        }

        public void OnArchiveFailed(object? sender, ArchiveFailedEventArgs args)
        {
            logger?.LogWarning("Archiving has failed");
            logger?.LogError(
                exception: args?.ThrownException,
                message: args?.ThrownException?.ToString());
        }

        public void OnArchiveEnded(object? sender, ArchiveEndedEventArgs args)
        {
            logger?.LogInformation($"Archiving took {args?.Duration}");
        }
    }
}
