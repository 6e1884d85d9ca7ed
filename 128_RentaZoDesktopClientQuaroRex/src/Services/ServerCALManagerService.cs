/*
 * Implements IServerCALManager by sending each license and credential operation to a route under
 * the "server-c-a-l-manager" prefix. Each call goes through the inherited PostSync or PostSyncWith
 * helper with the method's name, and any result is returned unchanged. RenewCALLicense is the only
 * method that needs a wrapper type, because it is the only one with two arguments.
 * ContractWithAddress is always null, and Service returns the instance itself.
 */
using System;
using Bridarix.Utils.WCF.Server;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Licensing.Common;
using Microsoft.Extensions.Logging;


using RentaZo.Server.Api.Desktop.Model.Licensing.Common;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerCALManagerService: CompatibilityServiceBase, IServerCALManager, ICompatibilityService<IServerCALManager>, ICompatibilityService
    {
        /// <summary>
        /// Each acronym letter becomes its own kebab-case segment, so "CAL" appears as "c-a-l" in
        /// this prefix and in suffixes such as "get-c-a-l-license".
        /// </summary>
        private const string apiUrl = "server-c-a-l-manager";
        public ServerCALManagerService(ILogger<ServerCALManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) 
            : base(logger, client, awaiter) { }
        public override ContractWithAddress ContractWithAddress => null;
        public IServerCALManager Service => this;
        public override Type GetServiceContractType()
        {
            return typeof(IServerCALManager);
        }
        public LicenseRequestResult GetCALLicense(StringAndCrc localData)
        {
            return PostSyncWith<StringAndCrc, LicenseRequestResult>($"{apiUrl}/get-c-a-l-license", localData, nameof(GetCALLicense));
        }
        /// <summary>
        /// The local data and license Guid are combined into RenewCALLicense_REQUEST, because the
        /// helper accepts a single payload.
        /// </summary>
        public LicenseRequestResult RenewCALLicense(StringAndCrc localData, Guid licenseId)
        {
            return PostSyncWith<RenewCALLicense_REQUEST, LicenseRequestResult>($"{apiUrl}/renew-c-a-l-license", new RenewCALLicense_REQUEST(localData, licenseId), nameof(RenewCALLicense));
        }
        public void ReturnCALLicense(Guid licenseGuid)
        {
            PostSyncWith($"{apiUrl}/return-c-a-l-license", licenseGuid, nameof(ReturnCALLicense));
        }
        public CredentialInfo GetCredentialForServer()
        {
            return PostSync<CredentialInfo>($"{apiUrl}/get-credential-for-server", nameof(GetCredentialForServer));
        }
        /// <summary>
        /// Sends no payload. The boolean result is whatever the helper returns.
        /// </summary>
        public bool UpdateServerCredential()
        {
            return PostSync<bool>($"{apiUrl}/update-server-credential", nameof(UpdateServerCredential));
        }
        public CredentialRequestData GetCredentialRequest()
        {
            return PostSync<CredentialRequestData>($"{apiUrl}/get-credential-request", nameof(GetCredentialRequest));
        }
        public void ProcessCredentialResponse(StringAndCrc response)
        {
            PostSyncWith($"{apiUrl}/process-credential-response", response, nameof(ProcessCredentialResponse));
        }
        public LicensesInUseResponse GetLicensesInUseData()
        {
            return PostSync<LicensesInUseResponse>($"{apiUrl}/get-licenses-in-use-data", nameof(GetLicensesInUseData));
        }
        /// <summary>
        /// The whole array of license Guids is posted in one call. An empty array is sent as is,
        /// with no local check.
        /// </summary>
        public void KickOut(Guid[] licenseIds)
        {
            PostSyncWith($"{apiUrl}/kick-out", licenseIds, nameof(KickOut));
        }
        public GrantedComputerPermissionsResponse ListGrantedComputerPermissions()
        {
            return PostSync<GrantedComputerPermissionsResponse>($"{apiUrl}/list-granted-computer-permissions", nameof(ListGrantedComputerPermissions));
        }
        /// <summary>
        /// Posts the integer permission ids as a single array payload.
        /// </summary>
        public void RevokeComputerPermissions(int[] permissionIds)
        {
            PostSyncWith($"{apiUrl}/revoke-computer-permissions", permissionIds, nameof(RevokeComputerPermissions));
        }
        public void GrantToComputer(GrantToComputerRequest request)
        {
            PostSyncWith($"{apiUrl}/grant-to-computer", request, nameof(GrantToComputer));
        }
        /// <summary>
        /// The request object is forwarded as is, and the log entries come back as an array.
        /// </summary>
        public CALLogEntry[] GetLog(GetLogRequest request)
        {
            return PostSyncWith<GetLogRequest, CALLogEntry[]> ($"{apiUrl}/get-log", request, nameof(GetLog));
        }
    }
}
