namespace RentaZo.Backup.Tool.ArchiveLib.Models
{
    /// <summary>
    /// Defines the <see cref="ArchiveMode" />
    /// </summary>
    public enum ArchiveMode
    {
        /// <summary>
        /// Defines the Parallel
        /// </summary>
        Parallel,
        /// <summary>
        /// Defines the Sequential
        /// </summary>
        Sequential
    }
}
