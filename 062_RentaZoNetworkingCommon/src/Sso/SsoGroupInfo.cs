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

        /// <summary>160's AddSsoSyncGroupsForm makes the groups the administrator picks from the server's lists.</summary>
        public SsoGroupInfo(string winSid, string groupName, string machineOrDomainId, string machineOrDomainName, bool isAdGroup)
        {
            this.winSid = winSid;
            this.groupName = groupName;
            this.machineOrDomainId = machineOrDomainId;
            this.machineOrDomainName = machineOrDomainName;
            this.isAdGroup = isAdGroup;
        }

        public string WinSid => winSid;
        public string GroupName => groupName;
        public string MachineOrDomainId => machineOrDomainId;
        public string MachineOrDomainName => machineOrDomainName;
        public bool IsAdGroup => isAdGroup;
        /// <summary>The name the sync group list shows: DOMAIN\Group.</summary>
        public string QualifiedGroupName => machineOrDomainName + "\\" + groupName;
    }
}
