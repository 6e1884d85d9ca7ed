using RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Args;
using Microsoft.Extensions.Logging;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Core.Events.Handlers;

/// <summary>
/// Archiver event handler that logs the events.
/// </summary>
internal class LoggerArchiverEventHandler : IArchiverEventHandler
{
    private readonly ILogger? logger;

    /// <summary>
    /// Creates a stubbed logger event handler that log any file processing event.
    /// </summary>
    /// <param name="logger"></param>
    public LoggerArchiverEventHandler(ILogger? logger)
    {
        this.logger = logger;
    }

    /// <inheritdoc/>
    public void ArchiverOnFileProcessingStarted(object sender, FileProcessingStartedEventArgs args)
    {
        logger?.LogDebug($"Start processing file \"{args?.Filename}\"");
    }

    /// <inheritdoc/>
    public void ArchiverOnFileProcessingFailed(object sender, FileProcessingFailedEventArgs args)
    {
        // The failure is logged twice: a warning with the file name, then an error carrying the
        // exception.
        logger?.LogWarning($"Processing failed for file \"{args?.Filename}\"");
        logger?.LogError(args?.ThrownException, args?.ThrownException?.ToString());
    }

    /// <inheritdoc/>
    public void ArchiverOnFileProcessingEnded(object sender, FileProcessingEndedEventArgs args)
    {
        // Everything here uses null-conditional access, so null args or a null logger produce no
        // output rather than an exception.
        logger?.LogDebug($"File \"{args?.Filename}\" ({args?.Filesize} bytes) processed in {args?.Duration}");
    }
}
