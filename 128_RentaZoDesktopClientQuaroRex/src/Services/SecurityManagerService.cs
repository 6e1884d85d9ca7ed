/*
 * Implements the ISecurityManager operations by turning each call into a route under the
 * "security-manager" prefix and passing it, with any payload and the method's name, to the
 * inherited PostSync or PostSyncWith helper. Calls with several arguments first wrap them in one
 * request object. Calls that return nothing use the overloads without a result type. The
 * IAuthorizationManager members are implemented explicitly and forward straight to the injected
 * authorization service's Service, never to a route. Four members throw NotSupportedException
 * instead of sending anything, and Service returns the instance itself, so callers resolving
 * ICompatibilityService<ISecurityManager> reach these same methods.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.Security;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using Microsoft.Extensions.Logging;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.Security;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class SecurityManagerService : CompatibilityServiceBase, ISecurityManager, IAuthorizationManager, ICompatibilityService<ISecurityManager>, ICompatibilityService
    {
        /// <summary>
        /// Backs every IAuthorizationManager member below: the authorization service that the
        /// container hands to the constructor.
        /// </summary>
        private ICompatibilityService<IAuthorizationManager> ag;
        
        /// <summary>
        /// Prefix for every route string in this class. Each method appends a kebab-case suffix, so
        /// changing this value moves all of them at once, and each suffix must match the receiving
        /// side exactly.
        /// </summary>
        private const string apiUrl = "security-manager";
        /// <summary>
        /// The logger, client and awaiter go only to the base class, which owns the calls. The
        /// authorization service is kept for the explicit IAuthorizationManager members at the end
        /// of the class.
        /// </summary>
        public SecurityManagerService(ILogger<SecurityManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter,
            ICompatibilityService<IAuthorizationManager> ag) : base(logger, client, awaiter) { this.ag = ag; }
        /// <summary>
        /// Returns null on every read; nothing in this class assigns a contract address.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;
        /// <summary>
        /// Returns this instance, so code that reaches the service through the compatibility
        /// wrapper calls the same route-backed methods.
        /// </summary>
        public ISecurityManager Service => this;
        /// <summary>
        /// Reports only ISecurityManager, even though the class also implements
        /// IAuthorizationManager.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(ISecurityManager);
        }
        public UserHeaderInfo[] ListUserHeaders()
        {
                return PostSync<UserHeaderInfo[]>($"{apiUrl}/list-user-headers", nameof(ListUserHeaders));
        }
        /// <summary>
        /// The single boolean is sent as the whole payload, so no request wrapper type is needed.
        /// </summary>
        public UserInfoCollection ListUsers(bool iscludeDeactivated)
        {
                return PostSyncWith<bool,UserInfoCollection>($"{apiUrl}/list-users", iscludeDeactivated, nameof(ListUsers));
        }
        public UserInfoCollection ListServer2ServerConnectionUsers()
        {
                return PostSync<UserInfoCollection>($"{apiUrl}/list-server-2-server-connection-users", nameof(ListServer2ServerConnectionUsers));
        }
        public UserInfo GetUser(Sid userSid)
        {
                return PostSyncWith<Sid, UserInfo>($"{apiUrl}/get-user", userSid, nameof(GetUser));
        }
        public UserBriefInfo GetUserBriefInfo(Sid userSid)
        {
                return PostSyncWith<Sid, UserBriefInfo>($"{apiUrl}/get-user-brief-info", userSid, nameof(GetUserBriefInfo));
        }
        /// <summary>
        /// PostSyncWith takes one payload, so the user and its group collection are packed into
        /// NewUser_REQUEST. The call has no result, which selects the untyped overload.
        /// </summary>
        public void NewUser(UserInfo userInfo, GroupInfoCollection groupInfos)
        {
                PostSyncWith($"{apiUrl}/new-user", new NewUser_REQUEST(userInfo, groupInfos), nameof(NewUser));
        }
        public UsernameWithErrorResult MultipleNewUser(CreateMultipleUsersParameter userParameters)
        {
                return PostSyncWith<CreateMultipleUsersParameter, UsernameWithErrorResult>($"{apiUrl}/multiple-new-user", userParameters, nameof(MultipleNewUser));
        }
        /// <summary>
        /// Throws for every input, without reaching PostSyncWith or the server.
        /// </summary>
        public void DeleteUser(Sid sid, bool throwIfNotFound)
        {
            throw new NotSupportedException("Obsolete API.");
        }
        /// <summary>
        /// The parameter is a Guid here, not a Sid as in GetUser. It is posted as is, and the Guid
        /// the helper returns is passed straight back.
        /// </summary>
        public Guid BeginDeleteUser(Guid sid)
        {
                return PostSyncWith<Guid, Guid>($"{apiUrl}/begin-delete-user", sid, nameof(BeginDeleteUser));
        }
        public Guid BeginDeleteUsers(IEnumerable<Guid> sids)
        {
                return PostSyncWith<IEnumerable<Guid>, Guid>($"{apiUrl}/begin-delete-users", sids, nameof(BeginDeleteUsers));
        }
        public Guid BeginMergeUsers(List<UserPair> userPairs)
        {
                return PostSyncWith<List<UserPair>, Guid>($"{apiUrl}/begin-merge-users", userPairs, nameof(BeginMergeUsers));
        }
        /// <summary>
        /// The two collections travel as an anonymous object, so the type argument is object. The
        /// anonymous type's property names come from the parameter names, so renaming a parameter
        /// also renames that member of the payload.
        /// </summary>
        public Guid BeginCreateLTUsersAndMerge(Dictionary<Sid, RentaZo.Networking.Common.LanguageTerminal.LTUserCandidate> usersToCreateInLT, List<RentaZo.Networking.Common.LanguageTerminal.MergeUsersInfo> usersToMergeInMQS)
        {
                return PostSyncWith<object, Guid>($"{apiUrl}/begin-create-lt-users-and-merge", new { usersToCreateInLT, usersToMergeInMQS }, nameof(BeginCreateLTUsersAndMerge));
        }
        /// <summary>
        /// This overload and the next both pass nameof(UpdateUser), which yields the same name for
        /// each. Only their route suffixes, ending in "_userinfo-_groupinfocollection" and
        /// "_userinfo", tell them apart.
        /// </summary>
        public void UpdateUser(UserInfo userInfo, GroupInfoCollection groupInfos)
        {
                PostSyncWith($"{apiUrl}/update-user-_userinfo-_groupinfocollection", new UpdateUser_userinfo_groupinfocollection_REQUEST(userInfo, groupInfos), nameof(UpdateUser));
        }
        public void UpdateUser(UserInfo userInfo)
        {
                PostSyncWith($"{apiUrl}/update-user-_userinfo", userInfo, nameof(UpdateUser));
        }
        /// <summary>
        /// The nullable project Guid is put into the request object unchanged, so a null value
        /// reaches the helper as null.
        /// </summary>
        public GroupInfoCollection ListGroupsOfUser(Sid userSid, Guid? serverProjectGuid)
        {
                return PostSyncWith<ListGroupsOfUser_REQUEST, GroupInfoCollection>($"{apiUrl}/list-groups-of-user", new ListGroupsOfUser_REQUEST(userSid, serverProjectGuid), nameof(ListGroupsOfUser));
        }
        public UsernameWithErrorResult UpdateMultipleUsers(UpdateMultipleUsersParameter usersUpdateInformation)
        {
                return PostSyncWith<UpdateMultipleUsersParameter, UsernameWithErrorResult>($"{apiUrl}/update-multiple-users", usersUpdateInformation, nameof(UpdateMultipleUsers));
        }
        public UsernameWithErrorResult UpdateUserWithPasswordResetOption(UpdateUserWithPasswordResetParameter parameter)
        {
                return PostSyncWith<UpdateUserWithPasswordResetParameter, UsernameWithErrorResult>($"{apiUrl}/update-user-with-password-reset-option", parameter, nameof(UpdateUserWithPasswordResetOption));
        }
        public void ResetPassword(IEnumerable<Guid> userGuids)
        {
                PostSyncWith($"{apiUrl}/reset-password", userGuids, nameof(ResetPassword));
        }
        public UsernameWithErrorResult ResetPasswordWithErrorResult(IEnumerable<Guid> userGuids)
        {
                return PostSyncWith<IEnumerable<Guid>, UsernameWithErrorResult>($"{apiUrl}/reset-password-with-error-result", userGuids, nameof(ResetPasswordWithErrorResult));
        }
        public void ForgotMyPassword(string username)
        {
                PostSyncWith($"{apiUrl}/forgot-my-password", username, nameof(ForgotMyPassword));
        }
        public PasswordResetTokenInformation GetTokenInformation(string token)
        {
                return PostSyncWith<string, PasswordResetTokenInformation>($"{apiUrl}/get-token-information", token, nameof(GetTokenInformation));
        }
        public void SetNewPasswordWithToken(TokenWithNewPassword newPassword)
        {
                PostSyncWith($"{apiUrl}/set-new-password-with-token", newPassword, nameof(SetNewPasswordWithToken));
        }
        public UserInfoCollection ListUsersFiltered(UserFilterOptions filterOptions, bool includeDeleted)
        {
                return PostSyncWith<ListUsersFiltered_REQUEST, UserInfoCollection>($"{apiUrl}/list-users-filtered", new ListUsersFiltered_REQUEST(filterOptions, includeDeleted), nameof(ListUsersFiltered));
        }
        public AccountTypeInfo[] GetAccountTypeInfos()
        {
                return PostSync<AccountTypeInfo[]>($"{apiUrl}/get-account-type-infos", nameof(GetAccountTypeInfos));
        }
        public GroupInfoCollection ListGroups(Guid? serverProjectGuid, bool includeDeactivated, bool localOnly)
        {
                return PostSyncWith<ListGroups_REQUEST, GroupInfoCollection>($"{apiUrl}/list-groups", new ListGroups_REQUEST(serverProjectGuid, includeDeactivated, localOnly), nameof(ListGroups));
        }
        public GroupInfoCollection ListSubvendorGroups(bool includeDeactivated)
        {
                return PostSyncWith<bool,GroupInfoCollection>($"{apiUrl}/list-subvendor-groups", includeDeactivated, nameof(ListSubvendorGroups));
        }
        /// <summary>
        /// Throws for every input, without sending anything. The group-with-associations methods
        /// below are the route-backed ways to create and update groups.
        /// </summary>
        public void NewGroup(GroupInfo userInfo, UserInfoCollection groupInfos)
        {
            throw new NotSupportedException("Obsolete API.");
        }
        /// <summary>
        /// Throws for every input, without sending anything.
        /// </summary>
        public void UpdateGroup(GroupInfo userInfo, UserInfoCollection groupInfos)
        {
            throw new NotSupportedException("Obsolete API.");
        }
        /// <summary>
        /// Both ListUsersOfGroup overloads report the same name. The single-Sid form posts to the
        /// "_sid" suffix and the array form to "_sidii", so the route is what separates them.
        /// </summary>
        public UserInfoCollection ListUsersOfGroup(Sid groupSid)
        {
                return PostSyncWith<Sid, UserInfoCollection>($"{apiUrl}/list-users-of-group-_sid", groupSid, nameof(ListUsersOfGroup));
        }
        public UserInfoCollection ListUsersOfGroup(Sid[] groupSids)
        {
                return PostSyncWith<Sid[], UserInfoCollection>($"{apiUrl}/list-users-of-group-_sidii", groupSids, nameof(ListUsersOfGroup));
        }
        public AssociationsOfGroup GetAssociationsOfGroup(Sid groupSid)
        {
                return PostSyncWith<Sid, AssociationsOfGroup>($"{apiUrl}/get-associations-of-group", groupSid, nameof(GetAssociationsOfGroup));
        }
        public void NewGroupWithAssociations(GroupWithAssociationsParameter parameter)
        {
                PostSyncWith($"{apiUrl}/new-group-with-associations", parameter, nameof(NewGroupWithAssociations));
        }
        public void UpdateGroupWithAssociations(GroupWithAssociationsParameter parameter)
        {
                PostSyncWith($"{apiUrl}/update-group-with-associations", parameter, nameof(UpdateGroupWithAssociations));
        }
        /// <summary>
        /// Throws for every input. BeginDeleteGroup below takes the same two arguments and does
        /// send them, wrapped in BeginDeleteGroup_REQUEST.
        /// </summary>
        public void DeleteGroup(Sid sid, bool deactivateOnly)
        {
            throw new NotSupportedException("Obsolete API.");
        }
        public Guid BeginDeleteGroup(Sid sid, bool deactivateOnly)
        {
                return PostSyncWith<BeginDeleteGroup_REQUEST, Guid>($"{apiUrl}/begin-delete-group", new BeginDeleteGroup_REQUEST(sid, deactivateOnly), nameof(BeginDeleteGroup));
        }
        public ObjectPermissionDetailsCollection ListObjectPermissionsDetails(Guid objectGuid, PCREnum pcrEnum)
        {
                return PostSyncWith<ListObjectPermissionsDetails_REQUEST, ObjectPermissionDetailsCollection>($"{apiUrl}/list-object-permissions-details", new ListObjectPermissionsDetails_REQUEST(objectGuid, pcrEnum), nameof(ListObjectPermissionsDetails));
        }
        /// <summary>
        /// Sends the whole Guid list with one permission enum value in one request, and returns a
        /// dictionary keyed by Guid instead of a single collection as in the singular method above.
        /// </summary>
        public Dictionary<Guid, ObjectPermissionDetailsCollection> ListObjectsPermissionsDetails(List<Guid> objectGuid, PCREnum pcrEnum)
        {
                return PostSyncWith<ListObjectsPermissionsDetails_REQUEST, Dictionary<Guid, ObjectPermissionDetailsCollection>>($"{apiUrl}/list-objects-permissions-details", new ListObjectsPermissionsDetails_REQUEST(objectGuid, pcrEnum), nameof(ListObjectsPermissionsDetails));
        }
        public UserAndGroupBaseInfoCollection ListUserAndGlobalGroupBases()
        {
                return PostSync<UserAndGroupBaseInfoCollection>($"{apiUrl}/list-user-and-global-group-bases", nameof(ListUserAndGlobalGroupBases));
        }
        public UserAndGroupBaseInfoContainer ListUserAndGlobalGroupBasesEx(ListUsersAndGroupsParams param)
        {
                return PostSyncWith<ListUsersAndGroupsParams, UserAndGroupBaseInfoContainer>($"{apiUrl}/list-user-and-global-group-bases-ex", param, nameof(ListUserAndGlobalGroupBasesEx));
        }
        public void UpdateObjectPermissions(Guid objectGuid, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions)
        {
                PostSyncWith($"{apiUrl}/update-object-permissions", new UpdateObjectPermissions_REQUEST(objectGuid, pcr, serverProjectGuid, permissions), nameof(UpdateObjectPermissions));
        }
        /// <summary>
        /// Like UpdateObjectPermissions, but for an array of objects. The name and parameter
        /// suggest the collection carries changes rather than a full permission set.
        /// </summary>
        public void UpdateObjectsPermissionsWithChanges(Guid[] objectGuids, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissionChanges)
        {
                PostSyncWith($"{apiUrl}/update-objects-permissions-with-changes", new UpdateObjectsPermissionsWithChanges_REQUEST(objectGuids, pcr, serverProjectGuid, permissionChanges), nameof(UpdateObjectsPermissionsWithChanges));
        }
        public void UnlockUserAccount(Guid userSid)
        {
                PostSyncWith($"{apiUrl}/unlock-user-account", userSid, nameof(UnlockUserAccount));
        }
        public Guid BeginExportLocalUsersToCsv(bool includeDeactivated)
        {
                return PostSyncWith<bool,Guid>($"{apiUrl}/begin-export-local-users-to-csv", includeDeactivated, nameof(BeginExportLocalUsersToCsv));
        }
        /// <summary>
        /// The job Guid and offset go in one request. The response's data, fileSize and RETURN
        /// fields become the two out parameters and the return value. The method keeps no read
        /// position, so a caller reading in chunks must advance offset itself, for example 0, then
        /// 0 plus the first data length.
        /// </summary>
        public int GetCsvFileBytes(Guid jobGuid, out byte[] data, out long fileSize, long offset)
        {
            var result = PostSyncWith<GetCsvFileBytes_REQUEST,GetCsvFileBytes_RESPONSE>($"{apiUrl}/get-csv-file-bytes", new GetCsvFileBytes_REQUEST(jobGuid, offset), nameof(GetCsvFileBytes));
            data = result.data;
            fileSize = result.fileSize;
            return result.RETURN;
        }
        public void CsvDownloadFinished(Guid jobGuid)
        {
                PostSyncWith($"{apiUrl}/csv-download-finished", jobGuid, nameof(CsvDownloadFinished));
        }
        public ServerPublicKey GetServerPublicKey()
        {
                return PostSync<ServerPublicKey>($"{apiUrl}/get-server-public-key", nameof(GetServerPublicKey));
        }
        public void SetCertificate(Guid userSid, byte[] thumbprint)
        {
                PostSyncWith($"{apiUrl}/set-certificate", new SetCertificate_REQUEST(userSid, thumbprint), nameof(SetCertificate));
        }
        public void DeleteCertificate(Guid userSid)
        {
                PostSyncWith($"{apiUrl}/delete-certificate", userSid, nameof(DeleteCertificate));
        }
        /// <summary>
        /// A null userSid is posted as null. The certificates come back as one raw byte array,
        /// which this method does not interpret.
        /// </summary>
        public byte[] ListCertificates(Guid? userSid)
        {
                return PostSyncWith<Guid?, byte[]>($"{apiUrl}/list-certificates", userSid, nameof(ListCertificates));
        }
        public Guid BeginExportSlaveServerPublicKey()
        {
                return PostSync<Guid>($"{apiUrl}/begin-export-slave-server-public-key", nameof(BeginExportSlaveServerPublicKey));
        }
        public RentaZo.Networking.Common.Security.CurrentLTUser GetCurrentLTUser()
        {
                return PostSync<RentaZo.Networking.Common.Security.CurrentLTUser>($"{apiUrl}/get-current-lt-user", nameof(GetCurrentLTUser));
        }
        public RentaZo.Security.Client.Login.LoginWithCertificateResult TestS2SLogin(string masterServerUrl)
        {
                return PostSyncWith<string, RentaZo.Security.Client.Login.LoginWithCertificateResult>($"{apiUrl}/test-s-2-s-login", masterServerUrl, nameof(TestS2SLogin));
        }
        public void TestS2SLogout(string masterServerUrl)
        {
                PostSyncWith($"{apiUrl}/test-s-2-s-logout", masterServerUrl, nameof(TestS2SLogout));
        }
        /// <summary>
        /// Explicit implementation, so it can be reached only through an IAuthorizationManager
        /// reference. Like every member below, it answers through the stored authorization service
        /// and never uses apiUrl.
        /// </summary>
        bool IAuthorizationManager.HasGlobalPermission(Guid objectGuid, Enum requestedPermission)
        {
         return ag.Service.HasGlobalPermission(objectGuid, requestedPermission); 
        }
        bool IAuthorizationManager.HasGlobalPermissionOrAdmin(Guid objectGuid, Enum requestedPermission)
        {
         return ag.Service.HasGlobalPermissionOrAdmin(objectGuid, requestedPermission); 
        }
        bool IAuthorizationManager.HasGlobalPermissionOrInRole(Guid objectGuid, Enum requestedPermission, Role[] roles)
        {
         return ag.Service.HasGlobalPermissionOrInRole(objectGuid, requestedPermission, roles); 
        }
        bool IAuthorizationManager.HasRight(Guid objectGuid, Enum requestedPermission)
        {
         return ag.Service.HasRight(objectGuid, requestedPermission); 
        }
        /// <summary>
        /// The object Guids and the enum value are passed through unchanged, and the int array is
        /// returned as the authorization service gives it.
        /// </summary>
        int[] IAuthorizationManager.ListPermissionOfObjects(Guid[] objectGuids, PCREnum pcrEnum)
        {
         return ag.Service.ListPermissionOfObjects(objectGuids, pcrEnum); 
        }
        int IAuthorizationManager.GetPermissionOfObject(Guid objectGuid, PCREnum pcrEnum)
        {
         return ag.Service.GetPermissionOfObject(objectGuid, pcrEnum); 
        }
        /// <summary>
        /// This class holds no permission cache of its own. Clearing happens entirely in the
        /// forwarded service.
        /// </summary>
        void IAuthorizationManager.ClearPermissionCacheForCurrentUser()
        {
         ag.Service.ClearPermissionCacheForCurrentUser(); 
        }
    }
}
