/*
 * Describes a byte range in one file of a filesystem, starting at a long offset and spanning an
 * int count of bytes.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record GetProjectFilesystemFileBytes_REQUEST(
    ProjectFilesystemId filesystemid,
    FilesystemEntryId fileId,
    long offset,
    int amount
)
{
    /// <summary>
    /// The parameterless constructor asks for zero bytes at offset zero.
    /// </summary>
    public GetProjectFilesystemFileBytes_REQUEST() : this(default, default, 0L, 0)
    {
    }
}
