namespace RentaZo.Backup.Tool.ArchiveLib.Models
{
    /// <summary>
    /// Maps one source file to a custom entry path inside the archive.
    /// </summary>
    public class MapEntry
    {
        /// <summary>
        /// Source is allowed to be relative, it will be handled. It has to be descedant of the Source of the archive. The step of validation will take care of it.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Alternate source path can be provided not only for specifying a new file name but also provide a relative path if the entry should be in a sub folder.
        /// 
        /// Destination is allowed to be relative and also it has to be file with required extension.
        /// </summary>
        public string Destination { get; set; }
    }
}
