/*
 * Extends the IServerCALManager WCF contract with operations for the CAL server addresses,
 * notification and configuration settings, user and group permission grants, and per-project CAL
 * licences.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.Security;
using System;
using System.ServiceModel;

namespace RentaZo.Networking.Common.CAL
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IRentaZoServerCALManager : IServerCALManager
    {
        /// <summary>
        /// GetServerURL and GetSecondaryServerURL are the same pair that IELMServer declares.
        /// </summary>
        [OperationContract]
        string GetServerURL();

        [OperationContract]
        string GetSecondaryServerURL();

        [OperationContract]
        CALNotificationSettings GetNotificationSettings();

        [OperationContract]
        void SetNotificationSettings(CALNotificationSettings settings);

        [OperationContract]
        CALConfiguration GetConfiguration();

        [OperationContract]
        void SetConfiguration(CALConfiguration config);

        [OperationContract]
        GrantedUsersGroupsPermissionsResponse ListGrantedUserGroupPermissions();

        [OperationContract]
        void RevokeUserGroupPermissions(int[] permissionIds);

        [OperationContract]
        void GrantToUsersOrGroups(GrantToUserOrGroupRequest request);

        /// <summary>
        /// Takes the local data as a StringAndCrc together with the project's Guid.
        /// </summary>
        [OperationContract]
        LicenseRequestResult GetProjectCALLicense(StringAndCrc localData, Guid projectGuid);

    }
}
