/*
 * Carries a byte array together with a long file size; the parameterless constructor gives a null
 * array and a size of zero.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;

using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

public record GetProjectFilesystemFileBytes_RESPONSE(
    byte[] RETURN,
    long fileSize
)
{
    public GetProjectFilesystemFileBytes_RESPONSE() : this(null, 0L)
    {
    }
}
