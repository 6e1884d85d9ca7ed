/*
 * Serves two licensing contracts from one object. Calls on one contract go to routes built from
 * apiUrl. Calls on the other contract are relayed to a second service passed into the constructor.
 * Each relayed call reads that service's Service property and calls the member of the same name
 * with the same arguments. Relayed calls return its result and catch nothing. The class keeps no
 * state apart from that reference, and its route-backed members follow the same route-naming and
 * payload rules as the other services.
 */
using System;
using Bridarix.Utils.WCF.Server;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.CAL;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.CAL;
using Microsoft.Extensions.Logging;
using CAL = RentaZo.Networking.Common.CAL;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// Implements two contracts. IRentaZoServerCALManager members are posted to the
    /// "rentazo-server-c-a-l-manager" route. IServerCALManager members are instead handed to the
    /// service held in _compatibilityService. Both contracts declare some of the same member names,
    /// and the IServerCALManager ones are implemented explicitly so the two sets stay apart.
    /// </summary>
    public class RentaZoServerCALManagerService : CompatibilityServiceBase, CAL.IRentaZoServerCALManager, IServerCALManager, ICompatibilityService<CAL.IRentaZoServerCALManager>
    {
        /// <summary>
        /// Set once in the constructor and never replaced. Every explicit IServerCALManager member
        /// reads its Service property on each call, so a null reference here makes those calls
        /// throw NullReferenceException.
        /// </summary>
        private ICompatibilityService<IServerCALManager> _compatibilityService;
        private const string apiUrl = "rentazo-server-c-a-l-manager";

        /// <summary>
        /// The forwarded service goes to the base constructor in a one-element
        /// ICompatibilityService array and is also kept in a typed field. The explicit members need
        /// that field to reach IServerCALManager calls.
        /// </summary>
        public RentaZoServerCALManagerService(ILogger<RentaZoServerCALManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter,
            ICompatibilityService<IServerCALManager> compatibilityService) : base(logger, client, awaiter, new ICompatibilityService[] { compatibilityService }) {
            _compatibilityService = compatibilityService;
        }

        public override ContractWithAddress ContractWithAddress => null;
        public CAL.IRentaZoServerCALManager Service => this;
        public override Type GetServiceContractType() => typeof(CAL.IRentaZoServerCALManager);
        /// <summary>
        /// Only calls made through the class or through IRentaZoServerCALManager reach these public
        /// route-backed members. Calls through an IServerCALManager reference reach the explicit
        /// members at the end of the class.
        /// </summary>
        public string GetServerURL() => this.PostSync<string>($"{apiUrl}/get-server-u-r-l", nameof(CAL.IRentaZoServerCALManager.GetServerURL));
        public string GetSecondaryServerURL() => this.PostSync<string>($"{apiUrl}/get-secondary-server-u-r-l", nameof(CAL.IRentaZoServerCALManager.GetSecondaryServerURL));
        public CAL.CALNotificationSettings GetNotificationSettings() => this.PostSync<CAL.CALNotificationSettings>($"{apiUrl}/get-notification-settings", nameof(CAL.IRentaZoServerCALManager.GetNotificationSettings));
        public void SetNotificationSettings(CAL.CALNotificationSettings settings) => this.PostSyncWith<CAL.CALNotificationSettings>($"{apiUrl}/set-notification-settings",  settings, nameof(CAL.IRentaZoServerCALManager.SetNotificationSettings));
        public CALConfiguration GetConfiguration() => this.PostSync<CALConfiguration>($"{apiUrl}/get-configuration", nameof(CAL.IRentaZoServerCALManager.GetConfiguration));
        public void SetConfiguration(CALConfiguration config) => this.PostSyncWith<CALConfiguration>($"{apiUrl}/set-configuration",  config, nameof(CAL.IRentaZoServerCALManager.SetConfiguration));
        public CAL.GrantedUsersGroupsPermissionsResponse ListGrantedUserGroupPermissions() => this.PostSync<CAL.GrantedUsersGroupsPermissionsResponse>($"{apiUrl}/list-granted-user-group-permissions", nameof(CAL.IRentaZoServerCALManager.ListGrantedUserGroupPermissions));
        public void RevokeUserGroupPermissions(int[] permissionIds) => this.PostSyncWith<int[]>($"{apiUrl}/revoke-user-group-permissions",  permissionIds, nameof(CAL.IRentaZoServerCALManager.RevokeUserGroupPermissions));
        public void GrantToUsersOrGroups(GrantToUserOrGroupRequest request) => this.PostSyncWith<GrantToUserOrGroupRequest>($"{apiUrl}/grant-to-users-or-groups",  request, nameof(CAL.IRentaZoServerCALManager.GrantToUsersOrGroups));
        /// <summary>
        /// The two arguments are packed into GetProjectCALLicense_REQUEST, local data first,
        /// because PostSyncWith carries a single payload.
        /// </summary>
        public LicenseRequestResult GetProjectCALLicense(StringAndCrc localData, Guid projectGuid) => this.PostSyncWith<GetProjectCALLicense_REQUEST, LicenseRequestResult>($"{apiUrl}/get-project-c-a-l-license", new GetProjectCALLicense_REQUEST(localData, projectGuid), nameof(CAL.IRentaZoServerCALManager.GetProjectCALLicense));

        /// <summary>
        /// Forwarded members build no routes. Arguments pass straight through and the relayed
        /// service's result comes back unchanged, so any exception it throws reaches the caller.
        /// </summary>
        LicenseRequestResult IServerCALManager.GetCALLicense(StringAndCrc localData) => _compatibilityService.Service.GetCALLicense(localData);
        LicenseRequestResult IServerCALManager.RenewCALLicense(StringAndCrc localData, Guid licenseId) => _compatibilityService.Service.RenewCALLicense(localData, licenseId);
        void IServerCALManager.ReturnCALLicense(Guid licenseGuid) => _compatibilityService.Service.ReturnCALLicense(licenseGuid);
        CredentialInfo IServerCALManager.GetCredentialForServer() => _compatibilityService.Service.GetCredentialForServer();
        bool IServerCALManager.UpdateServerCredential() => _compatibilityService.Service.UpdateServerCredential();
        CredentialRequestData IServerCALManager.GetCredentialRequest() => _compatibilityService.Service.GetCredentialRequest();
        void IServerCALManager.ProcessCredentialResponse(StringAndCrc response) => _compatibilityService.Service.ProcessCredentialResponse(response);
        LicensesInUseResponse IServerCALManager.GetLicensesInUseData() => _compatibilityService.Service.GetLicensesInUseData();
        /// <summary>
        /// The licence id array is passed through as the same reference, with no check for null or
        /// empty.
        /// </summary>
        void IServerCALManager.KickOut(Guid[] licenseIds) => _compatibilityService.Service.KickOut(licenseIds);
        GrantedComputerPermissionsResponse IServerCALManager.ListGrantedComputerPermissions() => _compatibilityService.Service.ListGrantedComputerPermissions();
        void IServerCALManager.RevokeComputerPermissions(int[] permissionIds) => _compatibilityService.Service.RevokeComputerPermissions(permissionIds);
        void IServerCALManager.GrantToComputer(GrantToComputerRequest request) => _compatibilityService.Service.GrantToComputer(request);
        CALLogEntry[] IServerCALManager.GetLog(GetLogRequest request) => _compatibilityService.Service.GetLog(request);
    }
}
