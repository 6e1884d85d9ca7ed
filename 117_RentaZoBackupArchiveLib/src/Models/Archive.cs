using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace RentaZo.Backup.ArchiveLib.Models
{
    /// <summary>
    /// One item to archive or restore, with its filters and path remapping.
    /// </summary>
    public class Archive
    {
        /// <summary>
        /// The content of this file will be archived or restored depending on the operation being archive or unarchive.
        /// For instance, if the operaion is archive the items provided will be archived so if a file 
        /// then only that file is added to the archive and if a directory then the directory and its content are archived
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Not written to JSON, so it never appears in a manifest.
        /// </summary>
        [JsonIgnore] public string SourceLogging { get; set; }

        /// <summary>
        /// The resultant archive's path <br/>
        /// if the destination type is archiveMode.parallel the destination has to be a directory path <br/>
        /// if the destination type is archiveMode.sequential the destination can be or not a file path
        /// </summary>
        public string Destination { get; set; }
        /// <summary>
        /// Defaults to true when absent from JSON.
        /// </summary>
        public bool Compress { get; set; } = true;

        public List<string> Include { get; set; }

        public List<string> Exclude { get; set; }

        /// <summary>
        /// Entries are matched by the longest common root segment count; see
        /// TryCreateCustomDestination.
        /// </summary>
        public List<MapEntry> Map { get; set; }

        public int SourceFileNumber { get; set; }
        public long SourceSize { get; set; }
    }

    public class MapEntry
    {
        /// <summary>
        /// The source path to be used at archiving time to determine the folder structure from which the items will originated
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Destination folder path will overwrite the source folder path at extracting time.
        /// </summary>
        public string Destination { get; set; }
    }
}
