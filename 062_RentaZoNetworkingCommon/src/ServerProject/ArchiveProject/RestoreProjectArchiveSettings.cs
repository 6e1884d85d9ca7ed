using System;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    /// <summary>
    /// Restore either from an uploaded file id, or from a stored archive by its file name.
    /// </summary>
    [Serializable]
    public class RestoreProjectArchiveSettings
    {
        public Guid? UploadedFileId;
        public string ArchiveStoreFileName;

        /// <summary>Client side only (not sent to the server): where the archive to restore lies, its path and the target server (written from its callers, 120's FileOpenHandler and RestoreServerProjectArchiveHelper).</summary>
        public enum RestoringArchiveFileLocation { ThisComputer, Server }
        public RestoringArchiveFileLocation ArchiveFileLocation;
        public string ArchiveFilePath;
        public string ServerURL;
    }
}
