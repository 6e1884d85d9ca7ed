/*
 * Builds an archiver service for one run from a pipeline context, choosing the parallel or
 * sequential implementation by mode. The logger, the optional event handlers and the file system
 * come from the context's service provider, and GetService yields null for any that are not
 * registered. A logging handler is always created around the logger, and both layers attach it
 * before the resolved handler.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers.Extensions;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Pipelines.Common.Contexts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services
{
    internal class ArchiverServiceManager
    {
        internal ArchiverService CreateService(Context context, ArchiveMode mode)
        {
            var logger = context.ServiceProvider.GetService<ILogger>();
            var archiverEventHandler = context.ServiceProvider.GetService<IArchiverEventHandler>();
            var archiverLoggerEventHandler = new LoggerArchiverEventHandler(logger);
            var archiverFactory = new ArchiverFactory(archiverEventHandler, archiverLoggerEventHandler);
            var fileSystem = context.ServiceProvider.GetService<IFileSystem>();
            // Parallel mode also takes the context's MaxDegreeOfParallelism; any other mode value
            // throws ArgumentOutOfRangeException.
            ArchiverService archiverService = mode switch
            {
                ArchiveMode.Parallel => new ParallelArchiverService(archiverFactory, context.MaxDegreeOfParallelism, fileSystem, context.CancellationToken),
                ArchiveMode.Sequential => new SequentialArchiverService(archiverFactory, fileSystem, context.CancellationToken),
                _ => throw new ArgumentOutOfRangeException($"{mode} is not a valid {nameof(mode)}.")
            };
            var archiverServiceLoggerEventHandler = new LoggerArchiverServiceEventHandler(logger);
            var archiverServiceEventHandler = context.ServiceProvider.GetService<IArchiverServiceEventHandler>();
            // InitEvents skips a null handler, so an unregistered IArchiverServiceEventHandler
            // leaves only the logging handler subscribed.
            return archiverService
                .InitEvents(archiverServiceLoggerEventHandler)
                .InitEvents(archiverServiceEventHandler);
        }
    }
}
