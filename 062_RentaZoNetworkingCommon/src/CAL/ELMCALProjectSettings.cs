using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>How project work grants and revokes licences on the server.</summary>
    [Serializable]
    public class ELMCALProjectSettings
    {
        public bool LicenseValidTillProjectDeadline { get; set; }
        /// <summary>Days the licence stays valid after the last deadline.</summary>
        public int LicenseValidAfterLastDeadlineBuffer { get; set; }
        public bool RevokeLicenseWhenUserDeliversAll { get; set; }
        public bool AddingUsersToProjectsGrantDesktopLicense { get; set; }
        public bool SubvendorsGrantTProLicense { get; set; }
        public bool SubvendorsGrantWebLicense { get; set; }
    }
}
