using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// A server project that takes content from a content-gateway connection.
    /// </summary>
    [Serializable]
    public class CGConnectedProjectInfo
    {
        public Guid ProjectGuid;
        public string ProjectName;
        public CGEventConnectionRelation Connection;
    }
}
