/*
 * Exposes the licence-manager contract (the ELMAdmin IELMServer interface) as a client object that
 * turns each contract call into a call on a named route under the "e-l-m-server" prefix. Every
 * route-backed member follows the same path: it builds the route, picks a payload and calls
 * PostSync or PostSyncWith from the base class with the contract member's name. Members with no
 * arguments send no payload, members with one argument send it unchanged, and members with several
 * arguments first pack them into a *_REQUEST object. The class keeps no per-call state, so calls
 * need no fixed order.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Activator.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ELMAdmin;
using Microsoft.Extensions.Logging;
using ELMAdmin = RentaZo.Networking.Common.ELMAdmin;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ELMServerService : CompatibilityServiceBase, ELMAdmin.IELMServer, ICompatibilityService<ELMAdmin.IELMServer>
    {
        /// <summary>
        /// Route prefix for every member. Each segment after it is the contract member name in
        /// lower case, with a hyphen before every capital letter, so "GetServerURL" becomes
        /// "get-server-u-r-l" and "UpdateLicensesFromELM" becomes "update-licenses-from-e-l-m". A
        /// new member's route must be built the same way.
        /// </summary>
        private const string apiUrl = "e-l-m-server";

        public ELMServerService(
            ILogger<ELMServerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// Returns null. HelloGatewayService, by contrast, returns a ContractWithAddress for its
        /// contract.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;
        /// <summary>
        /// Returns this object, so any code holding it as ICompatibilityService&lt;IELMServer&gt;
        /// calls the contract members below.
        /// </summary>
        public ELMAdmin.IELMServer Service => this;
        public override Type GetServiceContractType() => typeof(ELMAdmin.IELMServer);

        /// <summary>
        /// These three update calls each send the caller's StringAndCrc as the whole payload and
        /// return the StringAndCrc that PostSyncWith hands back. They differ only in route and
        /// member name.
        /// </summary>
        public StringAndCrc UpdateLicensesFromELM(StringAndCrc stc) => this.PostSyncWith<StringAndCrc, StringAndCrc>($"{apiUrl}/update-licenses-from-e-l-m",  stc, nameof(ELMAdmin.IELMServer.UpdateLicensesFromELM));
        public StringAndCrc UpdatePermissionsFromELM(StringAndCrc stc) => this.PostSyncWith<StringAndCrc, StringAndCrc>($"{apiUrl}/update-permissions-from-e-l-m",  stc, nameof(ELMAdmin.IELMServer.UpdatePermissionsFromELM));
        public StringAndCrc UpdatePermissionsFromELMConnectProject(StringAndCrc stc) => this.PostSyncWith<StringAndCrc, StringAndCrc>($"{apiUrl}/update-permissions-from-e-l-m-connect-project",  stc, nameof(ELMAdmin.IELMServer.UpdatePermissionsFromELMConnectProject));

        public StringAndCrc GetCredential(RentaZoVersion clientVersion) => this.PostSyncWith<RentaZoVersion, StringAndCrc>($"{apiUrl}/get-credential",  clientVersion, nameof(ELMAdmin.IELMServer.GetCredential));
        /// <summary>
        /// The licence id goes out as the caller's raw string. Nothing here parses it or checks it
        /// as a Guid.
        /// </summary>
        public bool ReturnLicense(string guidStr) => this.PostSyncWith<string, bool>($"{apiUrl}/return-license",  guidStr, nameof(ELMAdmin.IELMServer.ReturnLicense));
        /// <summary>
        /// Members with no arguments use PostSync with only a result type, so the call carries just
        /// the route and the member name.
        /// </summary>
        public string GetServerURL() => this.PostSync<string>($"{apiUrl}/get-server-u-r-l", nameof(ELMAdmin.IELMServer.GetServerURL));
        public string GetSecondaryServerURL() => this.PostSync<string>($"{apiUrl}/get-secondary-server-u-r-l", nameof(ELMAdmin.IELMServer.GetSecondaryServerURL));
        public Credential GetCredentialForServer() => this.PostSync<Credential>($"{apiUrl}/get-credential-for-server", nameof(ELMAdmin.IELMServer.GetCredentialForServer));
        public bool UpdateServerCredential() => this.PostSync<bool>($"{apiUrl}/update-server-credential", nameof(ELMAdmin.IELMServer.UpdateServerCredential));
        public CredentialRequestData GetCredentialRequest() => this.PostSync<CredentialRequestData>($"{apiUrl}/get-credential-request", nameof(ELMAdmin.IELMServer.GetCredentialRequest));
        /// <summary>
        /// Void members use PostSyncWith with only a payload type, so no result is read back.
        /// </summary>
        public void ProcessCredentialResponse(StringAndCrc response) => this.PostSyncWith<StringAndCrc>($"{apiUrl}/process-credential-response",  response, nameof(ELMAdmin.IELMServer.ProcessCredentialResponse));
        public bool IsActivationHashOK() => this.PostSync<bool>($"{apiUrl}/is-activation-hash-o-k", nameof(ELMAdmin.IELMServer.IsActivationHashOK));

        /// <summary>
        /// Not route-backed. It always throws NotSupportedException, whatever onlyActiveProducts
        /// is. ListProductsEx is the product listing that goes through a route.
        /// </summary>
        public List<KeyValuePair<string, string>> GetProducts(bool onlyActiveProducts)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public ELMAdmin.ProductItem[] ListProductsEx() => this.PostSync<ELMAdmin.ProductItem[]>($"{apiUrl}/list-products-ex", nameof(ELMAdmin.IELMServer.ListProductsEx));
        /// <summary>
        /// PostSyncWith carries one payload, so the three arguments are packed into a
        /// ListLicenseAssignments_REQUEST in the order they are declared.
        /// </summary>
        public ELMAdmin.LicenseAssignmentInfoCollection ListLicenseAssignments(Guid productId, bool onlyManual, bool hideExpiredReturned) => this.PostSyncWith<ListLicenseAssignments_REQUEST, ELMAdmin.LicenseAssignmentInfoCollection>($"{apiUrl}/list-license-assignments", new ListLicenseAssignments_REQUEST(productId, onlyManual, hideExpiredReturned), nameof(ELMAdmin.IELMServer.ListLicenseAssignments));
        public void RevokeLicenseAssignment(ELMAdmin.LicenseAssignmentInfoCollection elements) => this.PostSyncWith<ELMAdmin.LicenseAssignmentInfoCollection>($"{apiUrl}/revoke-license-assignment",  elements, nameof(ELMAdmin.IELMServer.RevokeLicenseAssignment));
        public void SetLicenseExpiry(ELMAdmin.LicenseAssignmentInfo element) => this.PostSyncWith<ELMAdmin.LicenseAssignmentInfo>($"{apiUrl}/set-license-expiry",  element, nameof(ELMAdmin.IELMServer.SetLicenseExpiry));
        /// <summary>
        /// Same packing as above, here into NewLicense_REQUEST. The expiry is passed on exactly as
        /// received, with no conversion of its DateTime kind.
        /// </summary>
        public void NewLicense(Guid productId, Sid userId, DateTime expiryUtc) => this.PostSyncWith<NewLicense_REQUEST>($"{apiUrl}/new-license", new NewLicense_REQUEST(productId, userId, expiryUtc), nameof(ELMAdmin.IELMServer.NewLicense));
        public ELMAdmin.PermissionAssignmentInfoCollection ListPermissionAssignments(Guid productId, bool listAll) => this.PostSyncWith<ListPermissionAssignments_REQUEST, ELMAdmin.PermissionAssignmentInfoCollection>($"{apiUrl}/list-permission-assignments", new ListPermissionAssignments_REQUEST(productId, listAll), nameof(ELMAdmin.IELMServer.ListPermissionAssignments));
        public void UpdatePermissionExpiry(Guid productId, Sid id, DateTime expiry) => this.PostSyncWith<UpdatePermissionExpiry_REQUEST>($"{apiUrl}/update-permission-expiry", new UpdatePermissionExpiry_REQUEST(productId, id, expiry), nameof(ELMAdmin.IELMServer.UpdatePermissionExpiry));
        public void RevokePermissionAssignment(ELMAdmin.PermissionAssignmentInfoCollection elements) => this.PostSyncWith<ELMAdmin.PermissionAssignmentInfoCollection>($"{apiUrl}/revoke-permission-assignment",  elements, nameof(ELMAdmin.IELMServer.RevokePermissionAssignment));
        public void NewPermission(Guid productId, Sid userId, DateTime expiry) => this.PostSyncWith<NewPermission_REQUEST>($"{apiUrl}/new-permission", new NewPermission_REQUEST(productId, userId, expiry), nameof(ELMAdmin.IELMServer.NewPermission));
        public ELMAdmin.ProductInfoCollection ListProductsWithLicenseNumbers() => this.PostSync<ELMAdmin.ProductInfoCollection>($"{apiUrl}/list-products-with-license-numbers", nameof(ELMAdmin.IELMServer.ListProductsWithLicenseNumbers));
        /// <summary>
        /// The product Guid itself is the payload here and in GetNumberOfFreeLicenses, with no
        /// request wrapper.
        /// </summary>
        public int GetLicensePoolSize(Guid productId) => this.PostSyncWith<Guid, int>($"{apiUrl}/get-license-pool-size",  productId, nameof(ELMAdmin.IELMServer.GetLicensePoolSize));
        public int GetNumberOfFreeLicenses(Guid productId) => this.PostSyncWith<Guid, int>($"{apiUrl}/get-number-of-free-licenses",  productId, nameof(ELMAdmin.IELMServer.GetNumberOfFreeLicenses));
        public ELMAdmin.LicenseInUseInfoCollection ListLicensesInUse() => this.PostSync<ELMAdmin.LicenseInUseInfoCollection>($"{apiUrl}/list-licenses-in-use", nameof(ELMAdmin.IELMServer.ListLicensesInUse));
        public ELMAdmin.ELMSettingsInfo GetNotificationSettings() => this.PostSync<ELMAdmin.ELMSettingsInfo>($"{apiUrl}/get-notification-settings", nameof(ELMAdmin.IELMServer.GetNotificationSettings));
        public void SetNotificationSettings(ELMAdmin.ELMSettingsInfo settings) => this.PostSyncWith<ELMAdmin.ELMSettingsInfo>($"{apiUrl}/set-notification-settings",  settings, nameof(ELMAdmin.IELMServer.SetNotificationSettings));
        /// <summary>
        /// The integer argument is sent as is. The returned integer is whatever PostSyncWith
        /// yields, with no check on its range.
        /// </summary>
        public int GetMinimumLicenseNumberToSendEmail(int n) => this.PostSyncWith<int, int>($"{apiUrl}/get-minimum-license-number-to-send-email",  n, nameof(ELMAdmin.IELMServer.GetMinimumLicenseNumberToSendEmail));
        public ELMAdmin.ProjectPermissionAssignmentInfoCollection ListProjectPermissionAssignments() => this.PostSync<ELMAdmin.ProjectPermissionAssignmentInfoCollection>($"{apiUrl}/list-project-permission-assignments", nameof(ELMAdmin.IELMServer.ListProjectPermissionAssignments));
        /// <summary>
        /// Unlike ListProjectPermissionAssignments, this member takes a ready-made request object
        /// and sends it unchanged.
        /// </summary>
        public ELMAdmin.ProjectPermissionAssignmentInfoCollection ListProjectPermissionAssignmentsEx(ELMAdmin.ListProjectPermissionAssignmentsRequest request) => this.PostSyncWith<ELMAdmin.ListProjectPermissionAssignmentsRequest, ELMAdmin.ProjectPermissionAssignmentInfoCollection>($"{apiUrl}/list-project-permission-assignments-ex",  request, nameof(ELMAdmin.IELMServer.ListProjectPermissionAssignmentsEx));
        public ELMAdmin.CustomerPortalLicenseData GetCustomerPortalLicenseData() => this.PostSync<ELMAdmin.CustomerPortalLicenseData>($"{apiUrl}/get-customer-portal-license-data", nameof(ELMAdmin.IELMServer.GetCustomerPortalLicenseData));

        /// <summary>
        /// The type name is written in full because the CAL namespace is not imported in this file.
        /// Only the ELMAdmin namespace has an alias here.
        /// </summary>
        public RentaZo.Networking.Common.CAL.ELMCALProjectSettings GetProjectLicensingConfiguration() => this.PostSync<RentaZo.Networking.Common.CAL.ELMCALProjectSettings>($"{apiUrl}/get-project-licensing-configuration", nameof(ELMAdmin.IELMServer.GetProjectLicensingConfiguration));
        public void SetProjectLicensingConfiguration(RentaZo.Networking.Common.CAL.ELMCALProjectSettings settings) => this.PostSyncWith<RentaZo.Networking.Common.CAL.ELMCALProjectSettings>($"{apiUrl}/set-project-licensing-configuration",  settings, nameof(ELMAdmin.IELMServer.SetProjectLicensingConfiguration));
    }
}
