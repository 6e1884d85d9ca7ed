/*
 * Declares bit constants typed short and the service contract for user administration. Create,
 * delete, status, unlock and password calls each take one parameter object, GetBatchEditInfo and
 * UpdateUsers cover many users at once, and the per-user updates take a user id plus one section
 * of data. StartExportUserList and DeleteUsers return a Guid.
 */
using Bridarix.Utils.WCF;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    /// <summary>
    /// Each constant is a distinct power of two, so they combine with bitwise OR and are tested
    /// with AND: 1 | 8 = 9 means UserCanEditInformationFlag and PackageWorkflowEnabledFlag are both
    /// set.
    /// </summary>
    public static class UserFlags
    {
        public const short UserCanEditInformationFlag = 1;
        public const short UserCanEditLanguagePropertiesFlag = 2;
        public const short OnlineWorkflowDisabledFlag = 4;
        public const short PackageWorkflowEnabledFlag = 8;
        public const short PasswordPendingFlag = 16;
        public const short UserIsServer2ServerConnectionChildUserFlag = 32; //2^5
    }

    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IUserService
    {
        [OperationContract]
        Task<UserInfo[]> ListUsers();

        [OperationContract]
        Task<UserCreationData> GetUserCreationData();

        [OperationContract]
        Task<NewUsersResponse> CreateUsers(NewUsers newUser);

        [OperationContract]
        Task<Guid> DeleteUsers(DeleteUserParams userToDelete);

        [OperationContract]
        Task SetUserStatus(SetUserStatusParams setUserStatusParams);

        [OperationContract]
        Task UnlockUsers(UnlockUsersParams userToUnlock);

        [OperationContract]
        Task ResetUserPasswords(ResetPasswordParams usersToReset);

        [OperationContract]
        Task<BatchEditInfo> GetBatchEditInfo(Guid[] userIds);

        [OperationContract]
        Task<EditedUser> GetEditedUser(GetEditedUserParams user);

        [OperationContract]
        Task UpdateUsers(BatchEditedUsers users);

        [OperationContract]
        Task UpdateUserProfile(Guid userId, UserProfile profile);

        [OperationContract]
        Task UpdateUserSettings(Guid userId, UserSettings settings);

        [OperationContract]
        Task UpdateUserGroupMemberships(Guid userId, UserGroupMemberships groupMemberships);

        [OperationContract]
        Task UpdateUserLanguages(Guid usedId, UserLanguagePairs languagePairs);

        /// <summary>
        /// Returns a Guid rather than the exported list itself.
        /// </summary>
        [OperationContract]
        Task<Guid> StartExportUserList(ExportUserParams exportUserParams);
    }
}
