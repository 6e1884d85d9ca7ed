/*
 * Bridges the desktop API to the client session manager: a server URI is reduced to a
 * host-plus-instance address, which is used to look up the active session key or, on invalidation,
 * to abort that server's connections.
 */
using System;
using RentaZo.Common.Remoting;
using RentaZo.Security;
using RentaZo.Security.Client;
using Bridarix.Utils.WCF.Client;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class DesktopApiClientSessionManager : IDesktopApiClientSessionManager
    {
        public SessionKey GetActiveSessionKeyForDesktopApi(Uri serverUri, RemotingGuiBehavior guiBehavior)
        {
            var serverAddress = ServerAddressHelper.GetServerAddress(serverUri);

            var clientSessionManagerLogic = (ClientSessionManagerLogic)ClientSessionManager.Instance;
            // Guest sessions are accepted for desktop API calls.
            var sessionKey =
                clientSessionManagerLogic.GetActiveSessionKey(serverAddress, guiBehavior, SessionLookupMode.AllowGuest);
            return sessionKey;
        }

        public void InvalidateSession(Uri serverUri, System.Guid sessionGuid)
        {
            var clientSessionManagerLogic = (ClientSessionManagerLogic)ClientSessionManager.Instance;
            clientSessionManagerLogic.InvalidateClientSessionBySessionId(sessionGuid);
            var serverAddress = ServerAddressHelper.GetServerAddress(serverUri);
            ConnectionManager.Instance.AbortAll(serverAddress);
            // Invalidation always ends by throwing, so this method never returns normally.
            throw new InvalidSessionException(serverUri.Host);
        }
    }
}
