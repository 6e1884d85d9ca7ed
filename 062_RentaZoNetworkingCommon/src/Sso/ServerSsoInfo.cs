using System;

namespace RentaZo.Networking.Common.Sso
{
    /// <summary>What single sign-on the server's computer allows: domain membership, local accounts, a changed domain.</summary>
    [Serializable]
    public class ServerSsoInfo
    {
        public bool IsComputerMemberOfDomain;
        public bool IsSamAvailable;
        public bool HasDomainChanged;
    }
}
