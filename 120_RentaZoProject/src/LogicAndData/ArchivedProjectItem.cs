/*
 * Describes one archived project as held in the recycle bin list that ArchiveProjectController
 * saves as XML, including where the archive lives on disk.
 */
using System;
using RentaZo.Common;
using System.IO;

namespace RentaZo.Project.LogicAndData
{
    public class ArchivedProjectItem
    {
        public string ArchivedFolderName { get; set; }
        public string Name { get; set; }
        public double SizeMB { get; set; }
        public long SizeSegments { get; set; }
        public DateTime Created { get; set; }
        public DateTime Archived { get; set; }
        public string AbsolutePath { get; set; }
        public string DisplayedAbsolutePath
        {
            get
            {
                // A null or empty folder name yields AbsolutePath alone. Otherwise the two are
                // joined: D:\Archive and Alpha_1 give D:\Archive\Alpha_1.
                return string.IsNullOrEmpty(this.ArchivedFolderName) ? this.AbsolutePath : Path.Combine(this.AbsolutePath, this.ArchivedFolderName);
            }
        }
        public string RelativePath { get; set; }
        public ProjectAdminInfoBlock ProjectInfo { get; set; }
    }
}
