/*
 * Describes the origin of an account, either a local machine or a directory domain, as an id, a
 * display name and a flag that tells which one it is. Both convenience constructors chain into the
 * three-argument one, so every instance gets all three fields at once.
 */
using Bridarix.Utils.DirectoryServices;

namespace RentaZo.Networking.Common.ServerConfig
{
	[System.Serializable]
    public class AccountOriginInfo
    {
        public AccountOriginInfo(string computerOrDomainId, string originName, bool isAd)
        {
            this.computerOrDomainId = computerOrDomainId;
            this.originName = originName;
            this.isAd = isAd;
        }

        /// <summary>
        /// Machine origin: the id is the machine SID string and IsAd is false. A null machineInfo
        /// throws NullReferenceException before the chained constructor runs.
        /// </summary>
        public AccountOriginInfo(MachineInfo machineInfo):
            this(machineInfo.MachineSid, machineInfo.MachineName, false)
        {
        }

        /// <summary>
        /// Domain origin: the id is the domain Guid in its default ToString form, and IsAd is true.
        /// </summary>
        public AccountOriginInfo(DomainInfo domainInfo):
            this(domainInfo.DomainGuid.ToString(), domainInfo.DomainName, true)
        {
        }

        private string computerOrDomainId;
        
        public string ComputerOrDomainId
        {
            get { return computerOrDomainId; }
            set { computerOrDomainId = value; }
        }

        private string originName;
        
        public string OriginName
        {
            get { return originName; }
            set { originName = value; }
        }

        bool isAd;

        public bool IsAd
        {
            get { return isAd; }
            set { isAd = value; }
        }
    }
}
