/*
 * Pairs a server-to-server session key with the master server's version; both are readonly, set
 * once in the constructor and not null-checked.
 */
using RentaZo.Activator.Common;

namespace RentaZo.Security.ServerConnectionClient {

    public class ServerToServerSessionInfo {

        public readonly SessionKey SessionKey;

        /// <summary>
        /// Actual server version.
        /// </summary>
        public readonly RentaZoVersion MasterServerVersion;

        public ServerToServerSessionInfo(SessionKey sessionKey, RentaZoVersion masterServerVersion) {
            SessionKey = sessionKey;
            MasterServerVersion = masterServerVersion;
        }
    } // class ServerToServerSessionInfo
} // ns RentaZo.Security.ServerConnectionClient
