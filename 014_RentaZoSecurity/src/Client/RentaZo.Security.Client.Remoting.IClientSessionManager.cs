/*
 * Contract that returns a server's info and a validated user session for a server URL.
 */
namespace RentaZo.Security.Client
{
    using RentaZo.Common.Remoting;
    using RentaZo.Common;

    public interface IClientSessionManager
    {
        ServerInfo GetServerInfo(string serverUrl);

        SessionKey ValidateAndGetUserSession(string serverUrl, RemotingGuiBehavior guiBehavior, SessionLookupMode sessionLookupMode);
    }
}
