/*
 * Builds a new ZipArchiver over the file system the caller passes in. It runs the archiver through
 * InitEvents twice, first with the logging handler and then with the injected handler, so each
 * archiver it returns has both handlers applied.
 */
using System.IO.Abstractions;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers.Extensions;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core;

/// <inheritdoc cref="IArchiverFactory"/>
internal class ArchiverFactory : IArchiverFactory
{
    private readonly IArchiverEventHandler archiverEventHandler;
    private readonly LoggerArchiverEventHandler loggerArchiverEventHandler;

    internal ArchiverFactory(
        IArchiverEventHandler archiverEventHandler,
        LoggerArchiverEventHandler loggerArchiverEventHandler
    )
    {
        this.archiverEventHandler = archiverEventHandler;
        this.loggerArchiverEventHandler = loggerArchiverEventHandler;
    }

    /// <summary>
    /// A fresh archiver is built on every call and nothing is cached, so archivers created for
    /// different file systems share only the two handler instances.
    /// </summary>
    public IArchiver Create(IFileSystem fileSystem) =>
        new ZipArchiver(fileSystem)
            .InitEvents(loggerArchiverEventHandler)
            .InitEvents(archiverEventHandler);
}
