namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    /// <summary>
    /// Immutable request pairing a ProjectFilesystemId with ListProjectFilesystemOptions.
    /// </summary>
    public record ListProjectFilesystemFolder_REQUEST(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ListProjectFilesystemOptions listRequest)
    {
        /// <summary>
        /// Passes default for the id, whose value depends on whether its type is a class or a
        /// struct, and null for the options.
        /// </summary>
        public ListProjectFilesystemFolder_REQUEST() : this(default, null)
        {
        }
    }
}
