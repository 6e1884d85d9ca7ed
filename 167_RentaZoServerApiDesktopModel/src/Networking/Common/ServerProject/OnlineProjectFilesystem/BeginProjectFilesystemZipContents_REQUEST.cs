/*
 * Holds a filesystem id and an array of entry ids; the parameterless constructor defaults the id
 * and leaves the array null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record BeginProjectFilesystemZipContents_REQUEST(
    ProjectFilesystemId filesystemid,
    FilesystemEntryId[] filesFolders
)
{
    public BeginProjectFilesystemZipContents_REQUEST() : this(default, null)
    {
    }
}
