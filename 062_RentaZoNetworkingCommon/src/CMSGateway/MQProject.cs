using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// The server project that holds a content-gateway job's document.
    /// </summary>
    [Serializable]
    public class MQProject
    {
        public Guid ProjectGuid;
        public string Name;
    }
}
