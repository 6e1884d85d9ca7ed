using RentaZo.Common;
using RentaZo.Controls;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// The content of the backup
    /// </summary>
    [Serializable]
    public class BackupContent
    {
        /// <summary>
        /// The backupinfos (number of), the relative path of the information (to restore the backup)
        /// </summary>
        public List<string> RelativePaths;

        /// <summary>
        /// Instantiates a new BackupContent class
        /// </summary>
        public BackupContent()
        {
            // Starts empty so AddPathToList can be called at once; paths keep the order they were
            // added in, and duplicates or null are added without checks.
            this.RelativePaths = new List<string>();
        }
        /// <summary>
        /// Adds a path to the list, that has to be backuped
        /// </summary>
        /// <param name="relativePath">A relative path</param>
        public void AddPathToList(string relativePath)
        {
            this.RelativePaths.Add(relativePath);
        }
    }
}
