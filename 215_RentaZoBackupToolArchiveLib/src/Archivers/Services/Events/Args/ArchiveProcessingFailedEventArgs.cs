/*
 * Describes a failed archive and its exception; a handler sets IsHandled to stop the service
 * rethrowing.
 */
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args
{
    public class ArchiveProcessingFailedEventArgs
    {
        public string ArchiveName { get; set; }
        public string ArchivePath { get; set; }
        public Exception ThrownException { get; set; }
        public bool IsHandled { get; set; }
    }
}
