using System;
using System.Diagnostics;
using RentaZo.Backup.ArchiveLib.Archivers.Services;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Exceptions;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args;
using RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Operations.Trigger;

/// <summary>
/// Runs the archiver service for the source's mode between start and end events; a failure is
/// reported and rethrown wrapped in UnarchiveException.
/// </summary>
internal class UnarchiveTrigger : IOperation<UnarchiveContext>
{
    public void Execute(UnarchiveContext context)
    {
        var logger = context.ServiceProvider.GetService<ILogger>();
        var eventHandler = context.ServiceProvider.GetService<IUnarchiveTriggerEventHandler>();
        var stopwatch = Stopwatch.StartNew();

        logger?.LogInformation("Unarchiving started...");
        eventHandler?.OnUnarchiveStarted(this, new UnarchiveStartedEventArgs());
        try
        {
            new ArchiverServiceManager().CreateService(context, context.Request.Source.ArchiveType).Unarchive(context.Request);
        }
        catch (Exception exception)
        {
            logger?.LogError(exception, exception.ToString());
            eventHandler?.OnUnarchiveFailed(this, new UnarchiveFailedEventArgs { ThrownException = exception });
            throw new UnarchiveException("Unarchiving failed.", exception);
        }

        logger?.LogInformation($"Unarchiving took {stopwatch.Elapsed}");
        eventHandler?.OnUnarchiveEnded(this, new UnarchiveEndedEventArgs { Duration = stopwatch.Elapsed });
    }
}
