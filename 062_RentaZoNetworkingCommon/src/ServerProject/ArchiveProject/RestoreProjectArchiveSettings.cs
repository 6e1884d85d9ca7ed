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
    }
}
