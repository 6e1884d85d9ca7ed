using System;
using RentaZo.Activator.Common;
using RentaZo.Licensing.Common;
using RentaZo.Security.Client.Login;

namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// The client's access licence (CAL) manager. It keeps the licence server the user configures, but grants no
    /// licence: every server response is refused by the client (ProcessServerResponse gives Guid.Empty), no licence
    /// is ever in use, and nothing is returned to a server.
    /// </summary>
    public class ClientCALManager : IClientCALManager
    {
        public static ClientCALManager Instance { get; } = new ClientCALManager();

        private CALServerInfo serverInfo;

        private ClientCALManager()
        {
        }

        public bool PermanentCALConfigured => serverInfo != null;

        public string ServerUrl => serverInfo?.Url;

        public bool StandaloneCALServer => serverInfo != null && serverInfo.StandaloneCALServer;

        public LicenseRequestRejectionReason? RejectionReason { get; private set; }

        public bool LicenseInUse => false;

        public bool ProjectLicenseUsed => false;

        public ProjectCALLicenseInfo ProjectLicense => null;

        public void SetCALServerInfo(CALServerInfo info, Guid? licenseId, LicenseRequestRejectionReason? rejectionReason)
        {
            serverInfo = info;
            RejectionReason = rejectionReason ?? LicenseRequestRejectionReason.LicenseIsNotAcceptedByActivator;
        }

        public void SetCALServerInfo_TSMode(string serverUrl)
        {
            serverInfo = new CALServerInfo(serverUrl, false);
        }

        /// <param name="notify">False for a silent clear (new values follow).</param>
        public void ClearCALServerInfo(bool notify)
        {
            serverInfo = null;
            RejectionReason = null;
        }

        public void TryGetCALLicense(bool startTimer)
        {
            if (serverInfo != null)
                RejectionReason = LicenseRequestRejectionReason.LicenseIsNotAcceptedByActivator;
        }

        /// <returns>Guid.Empty: the client does not accept the licence (see GetLicenseNotAcceptedByClientReason).</returns>
        public Guid? ProcessServerResponse(string serverUrl, StringAndCrc activationData)
        {
            return Guid.Empty;
        }

        /// <summary>
        /// The licence a server would give this client (on a login as userName or forcedLoginUser): refused, the client
        /// holds no licence.
        /// </summary>
        public LicenseRequestClientResult GetCALLicense(string serverUrl, StringAndCrc localData, string userName, string password, IForcedLoginUserData forcedLoginUser)
        {
            return new LicenseRequestClientResult(LicenseRequestRejectionReason.NoLicenseForTheClient);
        }

        /// <summary>The licence for working on one server project: refused, as GetCALLicense.</summary>
        public LicenseRequestClientResult GetProjectCALLicense(string serverUrl, Guid projectGuid)
        {
            return new LicenseRequestClientResult(LicenseRequestRejectionReason.NoLicenseForTheClient);
        }

        /// <summary>Records nothing: no licence id is ever accepted (see ProcessServerResponse), so no project licence is used.</summary>
        public void SetProjectCALLicenseInfo(ProjectCALLicenseInfo info, Guid licenseId)
        {
        }

        /// <summary>A server project needs a project licence while the client holds no licence from the CAL server.</summary>
        public bool ShouldRequireProjectCALLicense()
        {
            return !LicenseInUse;
        }

        public LicenseRequestRejectionReason GetLicenseNotAcceptedByClientReason()
        {
            return LicenseRequestRejectionReason.LicenseIsNotAcceptedByActivator;
        }

        public void ReturnLicenseForGeneratedSerial(string serverUrl, Guid licenseId)
        {
        }

        public void ReturnProjectCALLicenseIfHadAny()
        {
        }

        public bool ShowReclaimCALLicenseForm()
        {
            return false;
        }
    }
}
