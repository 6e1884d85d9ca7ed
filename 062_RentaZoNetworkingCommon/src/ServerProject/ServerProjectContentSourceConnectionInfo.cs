using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The external content source of a server project: a content connector (CC) or a content
    /// gateway (CG) connection, or neither.
    /// </summary>
    [Serializable]
    public class ServerProjectContentSourceConnectionInfo
    {
        public ServerProjectSourceConnectionInfo CCConnectionInfo;
        public ServerProjectCGConnectionInfo CGConnectionInfo;

        public ServerProjectContentSourceConnectionInfo()
        {
        }

        public ServerProjectContentSourceConnectionInfo(ServerProjectSourceConnectionInfo ccConnectionInfo)
        {
            CCConnectionInfo = ccConnectionInfo;
        }

        public ServerProjectContentSourceConnectionInfo(ServerProjectCGConnectionInfo cgConnectionInfo)
        {
            CGConnectionInfo = cgConnectionInfo;
        }

        public bool ProjectIsCCConnected => CCConnectionInfo != null;
        public bool ProjectIsCGConnected => CGConnectionInfo != null;
        public bool ProjectIsContentConnected => ProjectIsCCConnected || ProjectIsCGConnected;
    }
}
