/*
 * Builds a new ZipArchiver on each Create call, bound to the given file system, with the logging
 * handler and then the supplied handler subscribed to its per-file events.
 */
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers.Extensions;
using System.IO.Abstractions;

namespace RentaZo.Backup.ArchiveLib.Archivers.Core
{
    internal class ArchiverFactory : IArchiverFactory
    {
        private readonly IArchiverEventHandler archiverEventHandler;
        private readonly LoggerArchiverEventHandler loggerArchiverEventHandler;

        internal ArchiverFactory(IArchiverEventHandler archiverEventHandler, LoggerArchiverEventHandler loggerArchiverEventHandler)
        {
            this.archiverEventHandler = archiverEventHandler;
            this.loggerArchiverEventHandler = loggerArchiverEventHandler;
        }

        public IArchiver Create(IFileSystem fileSystem)
        {
            // Subscription order sets invocation order, so the logger sees each event before the
            // supplied handler does.
            return new ZipArchiver(fileSystem)
                .InitEvents(loggerArchiverEventHandler)
                .InitEvents(archiverEventHandler);
        }
    }
}
