/*
 * Returns a code, optional package bytes and a file size.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection;

public record GetHandoffPackageBytes_RESPONSE(
    int RETURN,
    byte[]? data,
    long fileSize)
{
    public GetHandoffPackageBytes_RESPONSE() : this(0, null, 0L)
    {
    }
}
