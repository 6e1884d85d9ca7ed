/*
 * Builds a ready-to-use archiver service from a context. It assembles an archiver factory with two
 * archiver event handlers, resolves the file system from the context's service provider, picks the
 * parallel or sequential service by mode, and subscribes two service event handlers before
 * returning it.
 */
using System;
using System.IO.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Handlers.Extensions;
using RentaZo.Backup.Tool.ArchiveLib.Models;
using RentaZo.Backup.Tool.Common.Contexts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services
{
    internal class ArchiverServiceManager
    {
        internal ArchiverService CreateService(Context context, ArchiveMode mode)
        {
            // The handler resolved from the service provider may be null when none is registered,
            // because GetService returns null in that case; the logger-based handler is always
            // added alongside it.
            var factory = new ArchiverFactory
            (
                context.ServiceProvider.GetService<IArchiverEventHandler>(),
                new LoggerArchiverEventHandler(context.ServiceProvider.GetService<ILogger>())
            );
            var fileSystem = context.ServiceProvider.GetService<IFileSystem>();
            // Only Parallel passes the context's parallelism limit; any other enum value throws,
            // so a new mode must be added to this switch.
            ArchiverService service = mode switch
            {
                ArchiveMode.Parallel => new ParallelArchiverService(factory, context.MaxDegreeOfParallelism, fileSystem, context.CancellationToken),
                ArchiveMode.Sequential => new SequentialArchiverService(factory, fileSystem, context.CancellationToken),
                _ => throw new ArgumentOutOfRangeException($"{mode} is not a valid {nameof(mode)}."),
            };
            // Multicast handlers run in subscription order, so the logging handler sees each event
            // before the registered handler does; a null registered handler is skipped by
            // InitEvents.
            service
                .InitEvents(new LoggerArchiverServiceEventHandler(context.ServiceProvider.GetService<ILogger>()))
                .InitEvents(context.ServiceProvider.GetService<IArchiverServiceEventHandler>());
            return service;
        }
    }
}
