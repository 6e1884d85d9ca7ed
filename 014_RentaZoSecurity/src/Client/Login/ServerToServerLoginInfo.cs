/*
 * Serializable reply to a server-to-server login info request, carrying only the answering
 * server's version.
 */
using RentaZo.Activator.Common;
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class ServerToServerLoginInfo
    {
        public readonly RentaZoVersion ServerVersion;

        public ServerToServerLoginInfo(RentaZoVersion version)
        {
            ServerVersion = version;
        }
    }
}
