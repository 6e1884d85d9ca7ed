using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// Narrows the listed connections: to one connection and/or to jobs attached to one project; null means no narrowing.
    /// </summary>
    [Serializable]
    public class ListCGConnectionsWithOrdersRequest
    {
        public Guid? ConnectionId;
        public Guid? AttachedMqProjectId;
    }
}
