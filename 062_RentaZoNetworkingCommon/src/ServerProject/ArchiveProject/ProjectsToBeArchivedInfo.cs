/*
 * Serializable holder of one flag about exported file storage.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    [Serializable]
    public class ProjectsToBeArchivedInfo
    {
        public bool HasAnyExportedFileStorage;
    }
}
