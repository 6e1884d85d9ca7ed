using System;
using System.Collections.Generic;
using RentaZo.Common.Security;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking.Common.Security.Models;
using RentaZo.Security;
using RentaZo.Security.Model;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// The server's security manager with the built-in groups' names in permission lists shown in the user's language
	/// (RoleHelper.GetLocalizedName); every call goes to the wrapped manager. Held by no part; written from its callers
	/// (permission dialogs, resource share/remove controllers, project user lists).
	/// </summary>
	public class LocalizedSecurityManagerWrapper : ISecurityManager
	{
		private readonly ISecurityManager inner;

		public LocalizedSecurityManagerWrapper(ISecurityManager inner)
		{
			this.inner = inner;
		}

		private static ObjectPermissionDetailsCollection localize(ObjectPermissionDetailsCollection permissions)
		{
			if (permissions != null)
				foreach (IObjectPermissionDetails item in permissions)
					if (item is ObjectPermissionDetails details && details.Name != null)
						details.Name = RentaZo.Security.RoleHelper.GetLocalizedName(details.Name);
			return permissions;
		}

		public RentaZo.Common.Security.UserHeaderInfo[] ListUserHeaders() => inner.ListUserHeaders();
		public UserInfoCollection ListUsers(bool iscludeDeactivated) => inner.ListUsers(iscludeDeactivated);
		public UserInfoCollection ListServer2ServerConnectionUsers() => inner.ListServer2ServerConnectionUsers();
		public UserInfo GetUser(Sid userSid) => inner.GetUser(userSid);
		public UserBriefInfo GetUserBriefInfo(Sid userSid) => inner.GetUserBriefInfo(userSid);
		public void NewUser(UserInfo userInfo, GroupInfoCollection groupInfos) => inner.NewUser(userInfo, groupInfos);
		public UsernameWithErrorResult MultipleNewUser(CreateMultipleUsersParameter userParameters) => inner.MultipleNewUser(userParameters);
		public void DeleteUser(Sid sid, bool throwIfNotFound) => inner.DeleteUser(sid, throwIfNotFound);
		public Guid BeginDeleteUser(Guid sid) => inner.BeginDeleteUser(sid);
		public Guid BeginDeleteUsers(IEnumerable<Guid> sids) => inner.BeginDeleteUsers(sids);
		public Guid BeginMergeUsers(List<UserPair> userPairs) => inner.BeginMergeUsers(userPairs);
		public Guid BeginCreateLTUsersAndMerge(Dictionary<Sid, LanguageTerminal.LTUserCandidate> usersToCreateInLT, List<LanguageTerminal.MergeUsersInfo> usersToMergeInMQS) => inner.BeginCreateLTUsersAndMerge(usersToCreateInLT, usersToMergeInMQS);
		public void UpdateUser(UserInfo userInfo, GroupInfoCollection groupInfos) => inner.UpdateUser(userInfo, groupInfos);
		public void UpdateUser(UserInfo userInfo) => inner.UpdateUser(userInfo);
		public GroupInfoCollection ListGroupsOfUser(Sid userSid, Guid? serverProjectGuid) => inner.ListGroupsOfUser(userSid, serverProjectGuid);
		public UsernameWithErrorResult UpdateMultipleUsers(UpdateMultipleUsersParameter usersUpdateInformation) => inner.UpdateMultipleUsers(usersUpdateInformation);
		public UsernameWithErrorResult UpdateUserWithPasswordResetOption(UpdateUserWithPasswordResetParameter parameter) => inner.UpdateUserWithPasswordResetOption(parameter);
		public void ResetPassword(IEnumerable<Guid> userGuids) => inner.ResetPassword(userGuids);
		public UsernameWithErrorResult ResetPasswordWithErrorResult(IEnumerable<Guid> userGuids) => inner.ResetPasswordWithErrorResult(userGuids);
		public void ForgotMyPassword(string username) => inner.ForgotMyPassword(username);
		public PasswordResetTokenInformation GetTokenInformation(string token) => inner.GetTokenInformation(token);
		public void SetNewPasswordWithToken(TokenWithNewPassword newPassword) => inner.SetNewPasswordWithToken(newPassword);
		public UserInfoCollection ListUsersFiltered(UserFilterOptions filterOptions, bool includeDeleted) => inner.ListUsersFiltered(filterOptions, includeDeleted);
		public AccountTypeInfo[] GetAccountTypeInfos() => inner.GetAccountTypeInfos();
		public GroupInfoCollection ListGroups(Guid? serverProjectGuid, bool includeDeactivated, bool localOnly) => inner.ListGroups(serverProjectGuid, includeDeactivated, localOnly);
		public GroupInfoCollection ListSubvendorGroups(bool includeDeactivated) => inner.ListSubvendorGroups(includeDeactivated);
		public void NewGroup(GroupInfo userInfo, UserInfoCollection groupInfos) => inner.NewGroup(userInfo, groupInfos);
		public void UpdateGroup(GroupInfo userInfo, UserInfoCollection groupInfos) => inner.UpdateGroup(userInfo, groupInfos);
		public UserInfoCollection ListUsersOfGroup(Sid groupSid) => inner.ListUsersOfGroup(groupSid);
		public UserInfoCollection ListUsersOfGroup(Sid[] groupSids) => inner.ListUsersOfGroup(groupSids);
		public AssociationsOfGroup GetAssociationsOfGroup(Sid groupSid) => inner.GetAssociationsOfGroup(groupSid);
		public void NewGroupWithAssociations(GroupWithAssociationsParameter parameter) => inner.NewGroupWithAssociations(parameter);
		public void UpdateGroupWithAssociations(GroupWithAssociationsParameter parameter) => inner.UpdateGroupWithAssociations(parameter);
		public void DeleteGroup(Sid sid, bool deactivateOnly) => inner.DeleteGroup(sid, deactivateOnly);
		public Guid BeginDeleteGroup(Sid sid, bool deactivateOnly) => inner.BeginDeleteGroup(sid, deactivateOnly);
		public ObjectPermissionDetailsCollection ListObjectPermissionsDetails(Guid objectGuid, PCREnum pcrEnum) => localize(inner.ListObjectPermissionsDetails(objectGuid, pcrEnum));
		public Dictionary<Guid, ObjectPermissionDetailsCollection> ListObjectsPermissionsDetails(List<Guid> objectGuid, PCREnum pcrEnum)
		{
			var result = inner.ListObjectsPermissionsDetails(objectGuid, pcrEnum);
			if (result != null)
				foreach (var permissions in result.Values)
					localize(permissions);
			return result;
		}
		public UserAndGroupBaseInfoCollection ListUserAndGlobalGroupBases() => inner.ListUserAndGlobalGroupBases();
		public UserAndGroupBaseInfoContainer ListUserAndGlobalGroupBasesEx(ListUsersAndGroupsParams param) => inner.ListUserAndGlobalGroupBasesEx(param);
		public void UpdateObjectPermissions(Guid objectGuid, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions) => inner.UpdateObjectPermissions(objectGuid, pcr, serverProjectGuid, permissions);
		public void UpdateObjectsPermissionsWithChanges(Guid[] objectGuids, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissionChanges) => inner.UpdateObjectsPermissionsWithChanges(objectGuids, pcr, serverProjectGuid, permissionChanges);
		public void UnlockUserAccount(Guid userSid) => inner.UnlockUserAccount(userSid);
		public Guid BeginExportLocalUsersToCsv(bool includeDeactivated) => inner.BeginExportLocalUsersToCsv(includeDeactivated);
		public int GetCsvFileBytes(Guid jobGuid, out byte[] data, out Int64 fileSize, Int64 offset) => inner.GetCsvFileBytes(jobGuid, out data, out fileSize, offset);
		public void CsvDownloadFinished(Guid jobGuid) => inner.CsvDownloadFinished(jobGuid);
		public ServerPublicKey GetServerPublicKey() => inner.GetServerPublicKey();
		public void SetCertificate(Guid userSid, byte[] thumbprint) => inner.SetCertificate(userSid, thumbprint);
		public void DeleteCertificate(Guid userSid) => inner.DeleteCertificate(userSid);
		public byte[] ListCertificates(Guid? userSid = null) => inner.ListCertificates(userSid);
		public Guid BeginExportSlaveServerPublicKey() => inner.BeginExportSlaveServerPublicKey();
		public CurrentLTUser GetCurrentLTUser() => inner.GetCurrentLTUser();
		public bool HasGlobalPermission(Guid objectGuid, Enum requestedPermission) => inner.HasGlobalPermission(objectGuid, requestedPermission);
		public bool HasGlobalPermissionOrAdmin(Guid objectGuid, Enum requestedPermission) => inner.HasGlobalPermissionOrAdmin(objectGuid, requestedPermission);
		public bool HasGlobalPermissionOrInRole(Guid objectGuid, Enum requestedPermission, Role[] roles) => inner.HasGlobalPermissionOrInRole(objectGuid, requestedPermission, roles);
		public bool HasRight(Guid objectGuid, Enum requestedPermission) => inner.HasRight(objectGuid, requestedPermission);
		public int[] ListPermissionOfObjects(Guid[] objectGuids, PCREnum pcrEnum) => inner.ListPermissionOfObjects(objectGuids, pcrEnum);
		public int GetPermissionOfObject(Guid objectGuid, PCREnum pcrEnum) => inner.GetPermissionOfObject(objectGuid, pcrEnum);
		public void ClearPermissionCacheForCurrentUser() => inner.ClearPermissionCacheForCurrentUser();
	}
}
