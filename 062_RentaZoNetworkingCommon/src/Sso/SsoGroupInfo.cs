using System;

namespace RentaZo.Networking.Common.Sso
{
    /// <summary>A Windows group whose members the server syncs: the group and the computer or domain it belongs to.</summary>
    [Serializable]
    public class SsoGroupInfo
    {
        private string winSid;
        private string groupName;
        private string machineOrDomainId;
        private string machineOrDomainName;
        private bool isAdGroup;

        public string WinSid => winSid;
        public string GroupName => groupName;
        public string MachineOrDomainId => machineOrDomainId;
        public string MachineOrDomainName => machineOrDomainName;
        public bool IsAdGroup => isAdGroup;
    }
}
