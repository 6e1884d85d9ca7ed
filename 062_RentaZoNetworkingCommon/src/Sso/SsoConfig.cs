using System;

namespace RentaZo.Networking.Common.Sso
{
    /// <summary>The server's Windows single sign-on settings: which account sources, the daily sync time, impersonation.</summary>
    [Serializable]
    public class SsoConfig
    {
        public bool SsoEnabled;
        public bool UseSAM;
        public bool UseAD;
        private DateTime utcTimeOfSyncAsDateTime;
        public string SsoSyncErrorNotificationEmail;
        public bool AllowFormsAuthForWindowsUsers;
        public SsoImpersonationConfig ImpersonationConfig;

        public DateTime UtcTimeOfSyncAsDateTime { get => utcTimeOfSyncAsDateTime; set => utcTimeOfSyncAsDateTime = value; }
    }
}
