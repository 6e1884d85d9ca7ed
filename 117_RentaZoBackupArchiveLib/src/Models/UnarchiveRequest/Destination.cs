namespace RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// Destination of an archived file.
    /// </summary>
    public class Destination
    {
        /// <summary>
        /// Directory the archive contents are extracted into.
        /// </summary>
        public string Directory { get; set; }
        /// <summary>
        /// Defaults to true when absent from JSON.
        /// </summary>
        public bool IncludeManifest { get; set; } = true;
    }
}
