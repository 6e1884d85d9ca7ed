/*
 * Holds a source directory path and the archive definitions to produce from it.
 */
using System.Collections.Generic;

namespace RentaZo.Backup.ArchiveLib.Models.ArchiveRequest
{
    public class Source
    {
        public string Directory { get; set; }

        public List<Archive> Archives { get; set; }
    }
}
