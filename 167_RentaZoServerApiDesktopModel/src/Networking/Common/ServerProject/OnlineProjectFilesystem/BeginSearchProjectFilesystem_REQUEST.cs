/*
 * Bundles a filesystem id with search options; the parameterless constructor defaults the id and
 * sets the options to null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record BeginSearchProjectFilesystem_REQUEST(
    ProjectFilesystemId filesystemid,
    SearchOptions options
)
{
    public BeginSearchProjectFilesystem_REQUEST() : this(default, null)
    {
    }
}
