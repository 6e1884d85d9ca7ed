/*
 * Runs the actual archiving step and reports it through three events. Execute subscribes a logging
 * handler and, if one is registered, a custom handler. It then raises ArchiveStarted with the
 * summed estimated size, creates an archiver service for the output mode and runs it. A failure
 * raises ArchiveFailed and is rethrown wrapped in ArchiveException, so ArchiveEnded, carrying the
 * elapsed time, is raised only after success.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Services;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Exceptions;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Args;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Extensions;
using RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Linq;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Operations.Trigger
{
    internal class ArchiveTrigger : IOperation<ArchiveContext>
    {
        #region Events

        internal event EventHandler<ArchiveStartedEventArgs>? ArchiveStarted;
        internal event EventHandler<ArchiveFailedEventArgs>? ArchiveFailed;
        internal event EventHandler<ArchiveEndedEventArgs>? ArchiveEnded;

        #endregion

        public void Execute(ArchiveContext context)
        {
            ILogger? logger = context.ServiceProvider.GetService<ILogger>();
            LoggerArchiveTriggerEventHandler loggerEventHandler = new LoggerArchiveTriggerEventHandler(logger);
            IArchiveTriggerEventHandler? archiveTriggerEventHandler = context.ServiceProvider.GetService<IArchiveTriggerEventHandler>();

            // Subscriptions are added on every Execute call and never removed, so running the same
            // instance twice delivers each event twice to each handler.
            this.InitEvents(loggerEventHandler);
            this.InitEvents(archiveTriggerEventHandler);

            // Started before the start event, so Duration also includes the time the
            // ArchiveStarted handlers take.
            Stopwatch stopwatch = Stopwatch.StartNew();

            // Sums each archive's SourceSize as set by SourceSizeEstimator.
            ArchiveStartedEventArgs eventArgs = new ArchiveStartedEventArgs()
            {
                TotalEstimatedUnarchivedSize = context.Request.Source.Archives.Sum(archive => archive.SourceSize)
            };
            // Raised outside the try block, so an exception from a start handler propagates
            // unwrapped and skips ArchiveFailed.
            OnArchiveStarted(eventArgs);

            try
            {
                new ArchiverServiceManager().CreateService(context, context.Request.Destination.OutputType).Archive(context.Request);
            }
            catch (Exception exception)
            {
                ArchiveFailedEventArgs failedEventArgs = new ArchiveFailedEventArgs()
                {
                    ThrownException = exception
                };
                OnArchiveFailed(failedEventArgs);
                // The original exception is kept as the inner exception after the failed event has
                // received it.
                throw new ArchiveException("Archiving failed.", exception);
            }

            ArchiveEndedEventArgs archiveEndedEventArgs = new ArchiveEndedEventArgs()
            {
                Duration = stopwatch.Elapsed
            };
            OnArchiveEnded(archiveEndedEventArgs);
        }

        /// <summary>
        /// Each raiser does nothing when no handler is subscribed.
        /// </summary>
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
}
