using System.Collections.Generic;

namespace RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// The archive to restore; setting Directory or File also fixes the mode.
    /// </summary>
    public class Source
    {
        private string path;

        /// <summary>
        /// Internal only, input only by Directory/File property.
        /// </summary>
        public string Path
        {
            // Whichever of Directory or File was set last decides both the path and the mode.
            get => path;
            internal set => path = value;
        }

        /// <summary>
        /// Input only property for the director path of the parallel compressed archive.
        /// </summary>
        public string Directory
        {
            set
            {
                path = value;
                // A folder of archives means parallel output.
                SourceType = ArchiveMode.Parallel;
            }
        }

        /// <summary>
        /// Input only property for the file path of the sequential compressed archive.
        /// </summary>
        public string File
        {
            set
            {
                path = value;
                // One archive file means sequential output.
                SourceType = ArchiveMode.Sequential;
            }
        }

        public ArchiveMode SourceType { get; internal set; }

        /// <summary>
        /// The resulting list of archives to decompress, it has to be filled during unarchive.
        /// </summary>
        public List<Archive> Archives { get; set; }
    }
}
