/*
 * Declares the WCF security service. It covers listing, creating, updating, merging and deleting
 * users and groups, and reading and changing object permissions. It also handles password resets,
 * certificates and a CSV export of local users. Heavy work goes through Begin... operations that
 * return a Guid instead of a result, and several older synchronous forms remain, marked obsolete.
 * Overloaded C# methods get distinct wire names, and four operations carry AnonymMethod with
 * AuthorizationClientType.Any. Because the contract extends IAuthorizationManager, an
 * implementation must provide that interface's members too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking.Common.Security.Models;
using RentaZo.Security;
using RentaZo.Security.Model;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// The Namespace is part of every message's identity on the wire, so changing it breaks clients
    /// built against it. Each ServiceKnownType lets the serializer accept that Permissions type
    /// wherever the contract declares a more general type. A Permissions type not listed here fails
    /// to deserialize when sent that way.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    [ServiceKnownType(typeof(TranslationMemoryPCR.Permissions))]
    [ServiceKnownType(typeof(TermbasePCR.Permissions))]
    [ServiceKnownType(typeof(ServerProjectPCR.Permissions))]
    [ServiceKnownType(typeof(ForumPCR.Permissions))]
    [ServiceKnownType(typeof(LicensePCR.Permissions))]
    [ServiceKnownType(typeof(ResourcePCR.Permissions))]
    [ServiceKnownType(typeof(CorpusPCR.Permissions))]
    [ServiceKnownType(typeof(MusePCR.Permissions))]
    [ServiceKnownType(typeof(ServerToServerConnectionPCR.Permissions))]
    public interface ISecurityManager : IAuthorizationManager
    {
        [OperationContract]
        RentaZo.Common.Security.UserHeaderInfo[] ListUserHeaders();

        [OperationContract]
        UserInfoCollection ListUsers(bool iscludeDeactivated);

        [OperationContract]
        UserInfoCollection ListServer2ServerConnectionUsers();

        [OperationContract]
        UserInfo GetUser(Sid userSid);

        [OperationContract]
        UserBriefInfo GetUserBriefInfo(Sid userSid);

        /// <summary>
        /// Takes the account together with a group collection, as the UpdateUserWithGroups
        /// operation does for an existing user.
        /// </summary>
        [OperationContract]
        void NewUser(UserInfo userInfo, GroupInfoCollection groupInfos);

        /// <summary>
        /// Batch operations like this one, UpdateMultipleUsers, UpdateUserWithPasswordResetOption
        /// and ResetPasswordWithErrorResult return a UsernameWithErrorResult. NewUser and
        /// ResetPassword return nothing.
        /// </summary>
        [OperationContract]
        UsernameWithErrorResult MultipleNewUser(CreateMultipleUsersParameter userParameters);
        
        /// <summary>
        /// Still exposed as an operation though marked obsolete; BeginDeleteUser and
        /// BeginDeleteUsers take Guids instead of a Sid and return a Guid.
        /// </summary>
        [Obsolete]
        [OperationContract]
        void DeleteUser(Sid sid, bool throwIfNotFound);

        [OperationContract]
        Guid BeginDeleteUser(Guid sid);

        [OperationContract]
        Guid BeginDeleteUsers(IEnumerable<Guid> sids);

        /// <summary>
        /// All user pairs go in one call, which returns a single Guid for the whole merge.
        /// </summary>
        [OperationContract]
        Guid BeginMergeUsers(List<UserPair> userPairs);

        [OperationContract]
        Guid BeginCreateLTUsersAndMerge(Dictionary<Sid, LanguageTerminal.LTUserCandidate> usersToCreateInLT, List<LanguageTerminal.MergeUsersInfo> usersToMergeInMQS);

        /// <summary>
        /// WCF needs unique operation names within a contract, so this overload is exposed as
        /// UpdateUserWithGroups. The overload without groups keeps the name UpdateUser.
        /// </summary>
        [OperationContract(Name = "UpdateUserWithGroups")]
        void UpdateUser(UserInfo userInfo, GroupInfoCollection groupInfos);

        [OperationContract]
        void UpdateUser(UserInfo userInfo);

        /// <summary>
        /// The null default for serverProjectGuid applies only to C# callers of this interface; WCF
        /// does not carry default parameter values in the contract.
        /// </summary>
        [OperationContract]
        GroupInfoCollection ListGroupsOfUser(Sid userSid, Guid? serverProjectGuid = null);

        [OperationContract]
        UsernameWithErrorResult UpdateMultipleUsers(UpdateMultipleUsersParameter usersUpdateInformation);

        [OperationContract]
        UsernameWithErrorResult UpdateUserWithPasswordResetOption(UpdateUserWithPasswordResetParameter parameter);


        [OperationContract]
        void ResetPassword(IEnumerable<Guid> userGuids);

        [OperationContract]
        UsernameWithErrorResult ResetPasswordWithErrorResult(IEnumerable<Guid> userGuids);

        /// <summary>
        /// ForgotMyPassword, GetTokenInformation and SetNewPasswordWithToken all carry AnonymMethod
        /// for any client type. Together they go from a username, through a token, to a new
        /// password.
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)]
        void ForgotMyPassword(string username);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)]
        PasswordResetTokenInformation GetTokenInformation(string token);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)]
        void SetNewPasswordWithToken(TokenWithNewPassword newPassword);

        [OperationContract]
        UserInfoCollection ListUsersFiltered(UserFilterOptions filterOptions, bool includeDeleted);

        [OperationContract]
        AccountTypeInfo[] GetAccountTypeInfos();

        [OperationContract]
        GroupInfoCollection ListGroups(Guid? serverProjectGuid, bool includeDeactivated, bool localOnly);

        [OperationContract]
        GroupInfoCollection ListSubvendorGroups(bool includeDeactivated);

        /// <summary>
        /// NewGroupWithAssociations and UpdateGroupWithAssociations take a single
        /// GroupWithAssociationsParameter instead of a group plus a user collection.
        /// </summary>
        [Obsolete("NewGroup method is deprecated, use NewGroupWithAssociations instead")]
        [OperationContract]
        void NewGroup(GroupInfo userInfo, UserInfoCollection groupInfos);

        [Obsolete("UpdateGroup method is deprecated, use UpdateGroupWithAssociations instead")]
        [OperationContract]
        void UpdateGroup(GroupInfo userInfo, UserInfoCollection groupInfos);

        [OperationContract]
        UserInfoCollection ListUsersOfGroup(Sid groupSid);

        /// <summary>
        /// Exposed as ListUsersOfGroups so it does not clash with the single-Sid overload; params
        /// has no effect on the wire, where the Sids travel as a plain array.
        /// </summary>
        [OperationContract(Name = "ListUsersOfGroups")]
        UserInfoCollection ListUsersOfGroup(params Sid[] groupSids);

        [OperationContract]
        AssociationsOfGroup GetAssociationsOfGroup(Sid groupSid);

        [OperationContract]
        void NewGroupWithAssociations(GroupWithAssociationsParameter parameter);

        [OperationContract]
        void UpdateGroupWithAssociations(GroupWithAssociationsParameter parameter);
        
        /// <summary>
        /// Obsolete synchronous form; BeginDeleteGroup takes the same Sid and deactivateOnly
        /// arguments and returns a Guid.
        /// </summary>
        [Obsolete]
        [OperationContract]
        void DeleteGroup(Sid sid, bool deactivateOnly);

        [OperationContract]
        Guid BeginDeleteGroup(Sid sid, bool deactivateOnly);

        /// <summary>
        /// Returns the permission details of the given object
        /// </summary>
        [OperationContract]
        ObjectPermissionDetailsCollection ListObjectPermissionsDetails(Guid objectGuid, PCREnum pcrEnum);

        /// <summary>
        /// Batch form of ListObjectPermissionsDetails for many objects of the same PCREnum kind,
        /// with the results keyed by object Guid.
        /// </summary>
        [OperationContract]
        Dictionary<Guid, ObjectPermissionDetailsCollection> ListObjectsPermissionsDetails(List<Guid> objectGuid, PCREnum pcrEnum);

        [OperationContract]
        UserAndGroupBaseInfoCollection ListUserAndGlobalGroupBases();

        [OperationContract]
        UserAndGroupBaseInfoContainer ListUserAndGlobalGroupBasesEx(ListUsersAndGroupsParams param);

        /// <summary>
        /// Takes the permission set for one object. UpdateObjectsPermissionsWithChanges takes a
        /// collection of changes for several objects at once.
        /// </summary>
        [OperationContract]
        void UpdateObjectPermissions(Guid objectGuid, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissions);

        [OperationContract]
        void UpdateObjectsPermissionsWithChanges(Guid[] objectGuids, PCREnum pcr, Guid? serverProjectGuid, ObjectPermissionDetailsCollection permissionChanges);


        /// <summary>
        /// If the user account is locked due failed attempts then the account gets unlocked and the failed attempts number
        /// gets reset to zero
        /// </summary>
        [OperationContract]
        void UnlockUserAccount(Guid userSid);

        /// <summary>
        /// Returns a Guid; GetCsvFileBytes and CsvDownloadFinished take a job Guid of this kind.
        /// Reading goes in chunks from an offset, each call returning the bytes read and the full
        /// fileSize. If a call at offset 0 returns 4096 bytes of a 10000-byte file, the next call
        /// uses offset 4096. CsvDownloadFinished deletes the file, so it belongs after the last
        /// read.
        /// </summary>
        [OperationContract]
        Guid BeginExportLocalUsersToCsv(bool includeDeactivated);

        /// <summary>
        /// Reads the CSV file bytes
        /// </summary>
        /// <returns><c>bytesread</c></returns>
        [OperationContract]
        int GetCsvFileBytes(Guid jobGuid, out byte[] data, out Int64 fileSize, Int64 offset);

        /// <summary>
        /// Deletes the CSV file from the server temp folder
        /// </summary>
        [OperationContract]
        void CsvDownloadFinished(Guid jobGuid);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)]
        ServerPublicKey GetServerPublicKey();

        /// <summary>
        /// Certificates are set and removed per user by Guid, with the thumbprint given as raw
        /// bytes. ListCertificates returns a single byte array and takes an optional user.
        /// </summary>
        [OperationContract]
        void SetCertificate(Guid userSid, byte[] thumbprint);

        [OperationContract]
        void DeleteCertificate(Guid userSid);

        [OperationContract]
        byte[] ListCertificates(Guid? userSid = null);

        [OperationContract]
        Guid BeginExportSlaveServerPublicKey();

        /// <summary>
        /// Returns the Language Terminal user of the calling session, or null when the session's
        /// user is no LT user (written from its caller, 147's ClientLTSecurityHelper).
        /// </summary>
        [OperationContract]
        CurrentLTUser GetCurrentLTUser();
    }

}
