using System.Text.Json.Serialization;

namespace RentaZo.Backup.ArchiveLib.Models.ArchiveRequest
{
    /// <summary>
    /// Destination of an archived file.
    /// </summary>
    public class Destination
    {
        /// <summary>
        /// Depending on the destination type (Parallel|Sequential) then it has to be the complete path to the archived file or directory
        /// </summary>
        [JsonInclude]
        public string Path { get; internal set; }

        /// <summary>
        /// Destination directory i.e.'C/destination/directory'
        /// </summary>
        public string Directory { set { Path = value; OutputType = ArchiveMode.Parallel; } }

        /// <summary>
        /// Destination directory i.e.'C/destination/archive.7zip'
        /// </summary>
        public string File { set { Path = value; OutputType = ArchiveMode.Sequential; } }

        /// <summary>
        /// The type of the archived file. <br/>
        /// Parallel option will distribute the items for archiving among the least used CPU cores resulting in a faster archive operation. <br/>
        /// the archives included in parallel archived files will be extracted in atomic operations in parallel
        /// Sequential option will archive the items alphabetically
        /// </summary>
        public ArchiveMode OutputType { get; internal set; }

        /// <summary>
        /// Defaults to true, so a manifest is written unless turned off.
        /// </summary>
        public bool IncludeManifest { get; set; } = true;

    }
}
