/*
 * Forwards session lookups for server-to-server logins to the shared
 * ServerConnectionClientSessionManager singleton. To invalidate a session, it first turns the URI
 * into a server key with ServerAddressHelper, then uses that key with both singletons.
 */
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.ServerConnectionClient;
using RentaZo.Desktop.Client.QuaroRex.Services;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
    /// <summary>
    /// The Desktop api implementation of a session manager
    /// for server-to-server translator logins
    /// </summary>
    internal class DesktopApiServerToServerSessionManager : IDesktopApiServerToServerSessionManager
    {
        public ServerToServerSessionInfo GetSessionForProjectUserOperation(Guid serverProjectGuidOnSlave)
            => ServerConnectionClientSessionManager.Instance.GetSessionForProjectUserOperation(serverProjectGuidOnSlave);            

        public void InvalidateSession(Uri serverUri)
        {
            string serverKey = ServerAddressHelper.GetServerAddress(serverUri);
            // Open connections to that server are aborted before its session is dropped, and both
            // steps use the same server address string.
            ConnectionManager.Instance.AbortAll(serverKey);
            ServerConnectionClientSessionManager.Instance.InvalidateSession(serverKey);
        }
    }
}
