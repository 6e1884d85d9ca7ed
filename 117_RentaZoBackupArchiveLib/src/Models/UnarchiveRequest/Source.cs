using System.Collections.Generic;

namespace RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// The type of the archived file. <br/>
    /// The archives wil be extracted in a different manner depending on the type of the archived file. <br/>
    /// Sequential files will not contain the 'archive.json' file therefore the will be extracted sequentially. <br/>
    /// the archives included in parallel archived files will be extracted in atomic operations in parallel
    /// </summary>
    public class Source
    {

        /// <summary>
        /// The path to the file or directory containing the archived file/s
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The path to the directory containing archived files
        /// </summary>
        public string Directory { set { Path = value; ArchiveType = ArchiveMode.Parallel; } }

        /// <summary>
        /// The path to the archived file
        /// </summary>
        public string File { set { Path = value; ArchiveType = ArchiveMode.Sequential; } }

        /// <summary>
        /// Set implicitly by the Directory or File setters; whichever is assigned last wins.
        /// </summary>
        public ArchiveMode ArchiveType { get; set; }

        /// <summary>
        /// May be null when the request carries no archive list.
        /// </summary>
        public List<Archive> Archives { get; set; }
    }
}
