/*
 * Carries the payloads of the per-archive started, failed and ended events that the archiver
 * services raise.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args
{
    public class ArchiveProcessingEndedEventArgs : EventArgs
    {
        public string ArchiveName { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public class ArchiveProcessingFailedEventArgs
    {
        public string ArchiveName { get; set; }
        public string ArchivePath { get; set; }
        public Exception ThrownException { get; set; }
        /// <summary>
        /// A handler sets this to true to stop the service from rethrowing ThrownException after
        /// the failed event.
        /// </summary>
        public bool IsHandled { get; set; }
    }

    public class ArchiveProcessingStartedEventArgs
    {
        public string ArchiveName { get; set; }
    }
}
