using System.Collections.Generic;

namespace RentaZo.Backup.Tool.ArchiveLib.Models
{
    /// <summary>
    /// One source to archive, with its filters, custom mappings and filled-in totals.
    /// </summary>
    public class Archive
    {
        /// <summary>
        /// The path of the file or folder to compress. It should be a fully qualified path.
        /// <para>In Parallel its name will be used as the name of the archive.</para>
        /// <para>In Sequential it will be the parent of the items to compress, the path of the items will be relative.</para>
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// The name of the archive in Parallel, entry name in the sequential archive.
        /// <para>It has to be relative, otherwise the files are intended to be read only from their location.</para>
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Added files have to be descendants of the Source. The step of validation will take care of it.
        /// </summary>
        public List<string> Include { get; set; }

        /// <summary>
        /// Added files have to be descendants of the Source. The step of validation will take care of it.
        /// </summary>
        public List<string> Exclude { get; set; }

        /// <summary>
        /// Source has to be descendants of the Source of the archive. The step of validation will take care of it.
        /// 
        /// Alternate source path can be provided not only for specifying a new file name but also provide a relative path if the entry should be in a sub folder.
        /// 
        /// Destination is allowed to be relative and also it has to be file with required extension.
        /// </summary>
        public List<MapEntry> Map { get; set; }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool Compress { get; set; } = true;

        /// <summary>
        /// The number of contained files. This data will be filled.
        /// </summary>
        public int SourceFileNumber { get; set; }

        /// <summary>
        /// The size of the contained files. This data will be filled.
        /// </summary>
        public long SourceSize { get; set; }
    }
}
