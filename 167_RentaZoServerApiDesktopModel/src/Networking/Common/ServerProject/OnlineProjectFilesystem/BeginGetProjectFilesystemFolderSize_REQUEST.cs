/*
 * Carries a filesystem id and a folder entry id as one immutable value; the parameterless
 * constructor leaves both at their defaults.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record BeginGetProjectFilesystemFolderSize_REQUEST(
    ProjectFilesystemId filesystemid,
    FilesystemEntryId folder
)
{
    public BeginGetProjectFilesystemFolderSize_REQUEST() : this(default, default)
    {
    }
}
