namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    /// <summary>
    /// Immutable request pairing a ProjectFilesystemId with an array of FilesystemEntryId values.
    /// </summary>
    public record TryDeleteFromProjectFilesystem_REQUEST(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId[] filesFolders)
    {
        /// <summary>
        /// Uses default for the id and a null array, not an empty one, for the entries, so code
        /// reading filesFolders on such an instance sees null.
        /// </summary>
        public TryDeleteFromProjectFilesystem_REQUEST() : this(default, null)
        {
        }
    }
}
