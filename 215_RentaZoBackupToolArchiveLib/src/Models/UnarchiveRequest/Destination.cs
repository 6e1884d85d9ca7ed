namespace RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// Where a restore writes its output.
    /// </summary>
    public class Destination
    {
        /// <summary>
        /// Destination folder where the files and folders will be extracted.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// <para>Manifest has to be set to true, otherwise parallel output won't work.</para>
        /// </summary>
        public bool IncludeManifest { get; set; } = true;
    }
}
