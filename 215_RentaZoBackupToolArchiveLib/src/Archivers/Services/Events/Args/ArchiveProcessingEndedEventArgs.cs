/*
 * Carries the archive name and elapsed time reported when an archive finishes.
 */
using System;

namespace RentaZo.Backup.Tool.ArchiveLib.Archivers.Services.Events.Args
{
    public class ArchiveProcessingEndedEventArgs : EventArgs
    {
        public string ArchiveName { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
