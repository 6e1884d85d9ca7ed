/*
 * Names the archive whose processing is about to begin.
 */
namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args
{
    public class ArchiveProcessingStartedEventArgs
    {
        public string ArchiveName { get; set; }
    }
}
