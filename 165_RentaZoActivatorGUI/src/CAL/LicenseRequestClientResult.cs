using RentaZo.Activator.Common;
using RentaZo.Licensing.Common;
using RentaZo.Security;

namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// The client's answer to a licence (CAL) request (ClientCALManager.GetCALLicense/GetProjectCALLicense): on success
    /// the server's activation data and session info (ServerInfo), else why it was refused. The client grants itself
    /// nothing, so only the refused form is made.
    /// </summary>
    public class LicenseRequestClientResult
    {
        public LicenseRequestClientResult(LicenseRequestRejectionReason rejectionReason)
        {
            RejectionReason = rejectionReason;
        }

        public bool Success { get; }

        public StringAndCrc ActivationData { get; }

        public LicenseRequestRejectionReason RejectionReason { get; }

        public ServerInfo ServerInfo { get; }
    }
}
