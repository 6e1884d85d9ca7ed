/*
 * Maps a server URL to a key and reports duplex support per URL.
 */
namespace RentaZo.Security.Client
{
    public interface IServerKeyProvider
    {
        string GetServerKey(string serverUrl);

        bool ServerSupportsDuplex(string serverUrl);
    }
}
