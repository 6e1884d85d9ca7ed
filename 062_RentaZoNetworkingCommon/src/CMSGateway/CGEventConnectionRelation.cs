using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// The content-gateway connection an event or project relates to.
    /// </summary>
    [Serializable]
    public class CGEventConnectionRelation
    {
        public Guid ConnectionId;
        public string ConnectionName;
    }
}
