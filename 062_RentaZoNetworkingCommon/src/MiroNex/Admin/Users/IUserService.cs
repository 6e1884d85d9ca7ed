using System.ServiceModel;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex.Security;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    /// <summary>
    /// User administration operations; none is anonymous.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IUserService
    {
        /// <summary>
        /// Lists all users in the system
        /// </summary>
        [OperationContract]
        Task<UserInfo[]> ListUsers();

        /// <summary>
        /// Returns the data required to create a new user
        /// </summary>
        [OperationContract]
        Task<UserCreationData> GetUserCreationData();

        /// <summary>
        /// Creates the given user.
        /// </summary>
        /// <param name="newUser">The users being created.</param>
        [OperationContract]
        Task<NewUsersResponse> CreateUsers(NewUsers newUser);

        /// <summary>
        /// Deletes the given user
        /// </summary>
        /// <param name="userToDelete">User that need to be deleted.</param>
        [OperationContract]
        Task<System.Guid> DeleteUsers(DeleteUserParams userToDelete);

        /// <summary>
        /// Sets a users status to Pending, Active or Disabled
        /// </summary>
        /// <param name="setUserStatusParams">Users that need to be set.</param>
        [OperationContract]
        Task SetUserStatus(SetUserStatusParams setUserStatusParams);

        /// <summary>
        /// Removes all account lockouts in effect for the given users.
        /// </summary>
        /// <param name="userToUnlock">Users that need to be unlocked.</param>
        [OperationContract]
        Task UnlockUsers(UnlockUsersParams userToUnlock);

        /// <summary>
        /// Resets passwords of the given users.
        /// </summary>
        /// <param name="usersToReset">Users that need to be reset.</param>
        [OperationContract]
        Task ResetUserPasswords(ResetPasswordParams usersToReset);

        /// <summary>
        /// Gets the common properties of the given users.
        /// </summary>
        [OperationContract]
        Task<BatchEditInfo> GetBatchEditInfo(System.Guid[] userIds);

        /// <summary>
        /// Gets the properties of the given user
        /// </summary>
        /// <param name="user">User</param>
        [OperationContract]
        Task<EditedUser> GetEditedUser(GetEditedUserParams user);

        /// <summary>
        /// Updates the given user
        /// </summary>
        /// <param name="users">User that need to be updated.</param>
        [OperationContract]
        Task UpdateUsers(BatchEditedUsers users);

        /// <summary>
        /// Updates the profile of the given user
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <param name="profile">New user profile.</param>
        [OperationContract]
        Task UpdateUserProfile(System.Guid userId, UserProfile profile);

        /// <summary>
        /// Updates the settings of the given user
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <param name="settings">New user settings.</param>
        [OperationContract]
        Task UpdateUserSettings(System.Guid userId, UserSettings settings);

        /// <summary>
        /// Updates the group memberships of the given user
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <param name="groupMemberships">New group memberships.</param>
        [OperationContract]
        Task UpdateUserGroupMemberships(System.Guid userId, UserGroupMemberships groupMemberships);

        /// <summary>
        /// Updates the language pairs of the given user
        /// </summary>
        /// <param name="usedId">The id of the user.</param>
        /// <param name="languagePairs">New language pairs.</param>
        [OperationContract]
        Task UpdateUserLanguages(System.Guid usedId, UserLanguagePairs languagePairs);

        /// <summary>
        /// Starts exporting the user list to a CSV
        /// </summary>
        [OperationContract]
        Task<System.Guid> StartExportUserList(ExportUserParams exportUserParams);
    }
}
