/*
 * Declares the WCF contract of the ELM licence server, plus the kinds of licence assignment. It
 * covers licence and permission refresh, credentials and activation, the manager's product,
 * licence and permission lists, notification settings and project-based licensing.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Licensing.Common;
using RentaZo.Networking;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.Security;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace RentaZo.Networking.Common.ELMAdmin
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IELMServer
    {
        /// <summary>
        /// UpdateLicensesFromELM, UpdatePermissionsFromELM and its ConnectProject variant each take
        /// and return a StringAndCrc, so request and reply use the same wrapper type.
        /// </summary>
        [OperationContract]
        StringAndCrc UpdateLicensesFromELM(StringAndCrc stc);

        [OperationContract]
        StringAndCrc UpdatePermissionsFromELM(StringAndCrc stc);

        [OperationContract]
        StringAndCrc UpdatePermissionsFromELMConnectProject(StringAndCrc stc);

        /// <summary>
        /// GetCredential takes the client's RentaZoVersion. GetCredentialForServer takes nothing
        /// and returns a Credential object instead of a StringAndCrc.
        /// </summary>
        [OperationContract]
        StringAndCrc GetCredential(RentaZoVersion clientVersion);

        [OperationContract]
        bool ReturnLicense(string guidStr);

        [OperationContract]
        string GetServerURL();

        [OperationContract]
        string GetSecondaryServerURL();

        [OperationContract]
        Credential GetCredentialForServer();

        [OperationContract]
        bool UpdateServerCredential();

        /// <summary>
        /// GetCredentialRequest hands out request data, and ProcessCredentialResponse takes the
        /// answer wrapped as a StringAndCrc.
        /// </summary>
        [OperationContract]
        CredentialRequestData GetCredentialRequest();

        [OperationContract]
        void ProcessCredentialResponse(StringAndCrc response);

        [OperationContract]
        bool IsActivationHashOK();


        #region These are specifically for the manager, they should not be used elsewhere.

        /// <summary>
        /// The Obsolete attribute has no message, so callers compile with a warning but the
        /// operation stays in the contract. ListProductsEx returns ProductItem objects instead of
        /// string pairs.
        /// </summary>
        [Obsolete()]
        [OperationContract]
        List<KeyValuePair<string, string>> GetProducts(bool onlyActiveProducts);

        [OperationContract]
        ProductItem[] ListProductsEx();

        [OperationContract]
        LicenseAssignmentInfoCollection ListLicenseAssignments(Guid productId, bool onlyManual, bool hideExpiredReturned);

        /// <summary>
        /// Revocation takes a whole collection of the same type the List call returns, so several
        /// assignments go in one call.
        /// </summary>
        [OperationContract]
        void RevokeLicenseAssignment(LicenseAssignmentInfoCollection elements);

        [OperationContract]
        void SetLicenseExpiry(LicenseAssignmentInfo element);

        [OperationContract]
        void NewLicense(Guid productId, Sid userId, DateTime expiryUtc);

        [OperationContract]
        PermissionAssignmentInfoCollection ListPermissionAssignments(Guid productId, bool listAll);

        [OperationContract]
        void UpdatePermissionExpiry(Guid productId, Sid id, DateTime expiry);

        [OperationContract]
        void RevokePermissionAssignment(PermissionAssignmentInfoCollection elements);

        [OperationContract]
        void NewPermission(Guid productId, Sid userId, DateTime expiry);

        [OperationContract]
        ProductInfoCollection ListProductsWithLicenseNumbers();
        
        [OperationContract]
        int GetLicensePoolSize(Guid productId);

        [OperationContract]
        int GetNumberOfFreeLicenses(Guid productId);

        [OperationContract]
        LicenseInUseInfoCollection ListLicensesInUse();

        #endregion

        #region notification

        [OperationContract]
        ELMSettingsInfo GetNotificationSettings();

        [OperationContract]
        void SetNotificationSettings(ELMSettingsInfo settings);

        [OperationContract]
        int GetMinimumLicenseNumberToSendEmail(int n);

        #endregion

        #region project based licensing

        [OperationContract]
        ProjectPermissionAssignmentInfoCollection ListProjectPermissionAssignments();

        /// <summary>
        /// The Ex form takes a request object, where ListProjectPermissionAssignments takes no
        /// arguments.
        /// </summary>
        [OperationContract]
        ProjectPermissionAssignmentInfoCollection ListProjectPermissionAssignmentsEx(
            ListProjectPermissionAssignmentsRequest request
            );

        [OperationContract]
        CustomerPortalLicenseData GetCustomerPortalLicenseData();

        [OperationContract]
        ELMCALProjectSettings GetProjectLicensingConfiguration();

        [OperationContract]
        void SetProjectLicensingConfiguration(ELMCALProjectSettings settings);
        #endregion
    }

    /// <summary>
    /// Dynamic is an alias of DynElm (3), and DynamicPropertySupported is an alias of DynPlugin
    /// (4). Aliases compare equal, and which name ToString gives for 3 or 4 is not defined.
    /// </summary>
    public enum LicenseType
    {
        UnKnown = 0,
        Manual = 1,
        Permission = 2,
        DynElm = 3,
        DynPlugin = 4,
        // The ELM page (160) names the two dynamic kinds so.
        Dynamic = DynElm,
        DynamicPropertySupported = DynPlugin
    }
}
