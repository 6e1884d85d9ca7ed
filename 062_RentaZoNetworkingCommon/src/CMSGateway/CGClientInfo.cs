using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>A content-gateway client: the server's number for it, its own client id, name and e-mail.</summary>
    [Serializable]
    public class CGClientInfo
    {
        public int Id;
        public string ClientId;
        public string Name;
        public string Email;
    }
}
