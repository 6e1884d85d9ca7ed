/*
 * Pairs a filesystem id with listing options in one record; the parameterless constructor defaults
 * the id and sets the options to null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record BeginListProjectFilesystemRecursive_REQUEST(
    ProjectFilesystemId filesystemid,
    ListProjectFilesystemOptions listRequest
)
{
    public BeginListProjectFilesystemRecursive_REQUEST() : this(default, null)
    {
    }
}
