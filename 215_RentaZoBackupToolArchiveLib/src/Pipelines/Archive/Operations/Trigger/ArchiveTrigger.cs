/*
 * Runs the archiving step of the pipeline and reports its progress through three events. Execute
 * first attaches a logging handler and any IArchiveTriggerEventHandler from the service provider
 * to the events. It then raises ArchiveStarted with the summed source sizes and passes the request
 * to an archiver service chosen by the destination output type. A failure raises ArchiveFailed and
 * is rethrown wrapped in ArchiveException; only a successful run raises ArchiveEnded with the
 * elapsed time.
 */
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Exceptions;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Extensions;
using RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;
using RentaZo.Backup.Tool.Common.Operations.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Diagnostics;
using System.Linq;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Operations.Trigger;

internal class ArchiveTrigger : IOperation<ArchiveContext>
{
    internal event EventHandler<ArchiveStartedEventArgs>? ArchiveStarted;
    internal event EventHandler<ArchiveFailedEventArgs>? ArchiveFailed;
    internal event EventHandler<ArchiveEndedEventArgs>? ArchiveEnded;

    public void Execute(ArchiveContext context)
    {
        this.InitEvents(new LoggerArchiveTriggerEventHandler(context.ServiceProvider.GetService<Microsoft.Extensions.Logging.ILogger>()));
        this.InitEvents(context.ServiceProvider.GetService<IArchiveTriggerEventHandler>());
        
        // Started before ArchiveStarted is raised, so the reported duration includes the time its
        // handlers take.
        var stopwatch = Stopwatch.StartNew();
        
        OnArchiveStarted(new ArchiveStartedEventArgs
        {
            TotalEstimatedUnarchivedSize = 
                context.Request.Source.Archives.Sum(archive => archive.SourceSize)
        });
        
        try
        {
            new ArchiverServiceManager().CreateService(context, context.Request.Destination.OutputType).Archive(context.Request);
        }
        catch (Exception e)
        {
            OnArchiveFailed(new ArchiveFailedEventArgs { ThrownException = e });
            // The caught exception becomes the inner exception, and ArchiveEnded is not raised on
            // this path.
            throw new ArchiveException("Archiving failed.", e);
        }
        OnArchiveEnded(new ArchiveEndedEventArgs { Duration = stopwatch.Elapsed });
    }

    protected virtual void OnArchiveStarted(ArchiveStartedEventArgs args)
    {
        ArchiveStarted?.Invoke(this, args);
    }

    protected virtual void OnArchiveFailed(ArchiveFailedEventArgs args)
    {
        ArchiveFailed?.Invoke(this, args);
    }
    
    protected virtual void OnArchiveEnded(ArchiveEndedEventArgs args)
    {
        ArchiveEnded?.Invoke(this, args);
    }
}
