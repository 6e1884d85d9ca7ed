/*
 * Writes archive trigger events to an optional ILogger: start messages with the estimated byte
 * total, a warning plus an error carrying the exception on failure, and the duration on
 * completion.
 */
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;

internal class LoggerArchiveTriggerEventHandler : IArchiveTriggerEventHandler
{
    /// <summary>
    /// May be null; every call is null-conditional, so a missing logger silences the handler
    /// instead of throwing.
    /// </summary>
    private readonly ILogger? logger;

    public LoggerArchiveTriggerEventHandler(ILogger? logger)
    {
        this.logger = logger;
    }

    public void OnArchiveStarted(object? sender, ArchiveStartedEventArgs args)
    {
        logger?.LogInformation("Archiving started...");
        // A null args leaves the value inside the quotes empty.
        logger?.LogInformation($"Total estimated size which will be archived is '{args?.TotalEstimatedUnarchivedSize}' bytes");
    }

    public void OnArchiveFailed(object? sender, ArchiveFailedEventArgs args)
    {
        logger?.LogWarning("Archiving has failed");
        logger?.LogError(args?.ThrownException, args?.ThrownException?.ToString());
    }

    public void OnArchiveEnded(object? sender, ArchiveEndedEventArgs args)
    {
        logger?.LogInformation($"Archiving took {args?.Duration}");
    }
}
