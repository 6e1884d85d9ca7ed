using System;

namespace RentaZo.Security
{
    /// <summary>
    /// Values are numbered by position, so adding a member anywhere but the end changes the numbers
    /// sent between client and server.
    /// </summary>
    public enum AuthenticationResult
    {
        Success,
        InvalidUsername,
        InvalidPassword,
        LogonDisabled,
        InvalidParams,
        UnsupportedClientVersion,
        UnsupportedServerVersion,
        UnsupportedProduct,
        GroupMembershipUnsatisfied,
        SsoAuthInProgress,
        SsoIsNotEnabled,
        SsoSamIsNotEnabled,
        SsoADIsNotEnabled,
        SsoIsNotEnabledForUser,
        GuestUserIsNotAllowedForProduct,
        SsoFailed,
        InvalidLoginTicket,
        AccountLocked,
        ConnectionLimitReached,
        LTCasLoginFailed,
        SubvendorUsersAreNotSupportedByClient,
        LocalCopyIsOpenedWithAnotherUser,
        UserTypeNotSupportedForClient,
        NoUserForCertificate,
        PasswordExpired,
        OidcAuthInProgress,
        OidcAuthFailed,
        NewOidcUserCreated,
        OidcUserDisabled,
        OidcUserPending,
        OidcUserRejected,
        IcrUserCannotLoginFromDesktop,
        // The names the client's login code (LoginClient, ClientSessionManagerLogic) uses: where it means a result
        // the server sends, it is that value; the rest are results the client reports itself.
        Failure,
        NtlmLogonMode,
        FailedAnyway,
        SsoPrincipalNameInvalid,
        // Results of the newer OIDC login (147 OidcLoginDesktopClient): cancelled by the user, user removed, blocked,
        // not in the licence; values of their own, as the others are sent between client and server.
        RestoreUserCancelled,
        UserDeleted,
        UserBlocked,
        UserNotInLicense,
        SsoFailure = SsoFailed,
        SsoNotAuthenticatedSuccessfully = SsoFailed,
        SsoPrincipalNameNotEnabled = SsoIsNotEnabledForUser,
        InvalidUsernameOrPassword = InvalidPassword,
        InvalidUserType = LocalCopyIsOpenedWithAnotherUser,
        LocalCopyIsOpenedWithAnotherUserAccount = LocalCopyIsOpenedWithAnotherUser,
        ClientVersionIndexOutOfDate = UnsupportedClientVersion,
        ClientVersionNotSupported = UnsupportedClientVersion,
        ServerVersionTooOld = UnsupportedServerVersion,
        ServerVersionNotSupported = UnsupportedServerVersion,
        LoginAccountLocked = AccountLocked,
        LoginConnectionLimitReached = ConnectionLimitReached,
        OidcAuthenticationFailed = OidcAuthFailed,
        NewOidcUserSuccessfullyCreated = NewOidcUserCreated,
        OidcUserIsDisabled = OidcUserDisabled,
        OidcUserIsPending = OidcUserPending,
        OidcUserIsRejected = OidcUserRejected,
        // 170's ServerConnectionClientSessionManager: no user found with the certificate's details
        NoUserFoundWithCertificate = NoUserForCertificate
    }

    /// <summary>
    /// A byte-backed enum, which limits it to 256 values.
    /// </summary>
    [Serializable]
    public enum EMailMessageStatus : byte { Pending, Failed, FailedDueToExpiration, FailedDueToMissingEmailAddress, Succeeded,
        // The states the notification history (062, 120) names.
        ConfiguringRecipients, InQueue, Sent, SendError, MissingEMail, NotSentMissingEMail, Unsendable, Temp_RepairError };

    public interface IPCR
    {
        PermissionWithStringList PermissionList { get; }
    }

    /// <summary>
    /// Numbers are written out explicitly, so changing the order does not change the values.
    /// </summary>
    public enum PCREnum
    {
        TranslationMemory = 0,
        Termbase = 1,
        ServerProject = 2,
        Forum = 3,
        License = 4,
        Resource = 5,
        Corpus = 6,
        DiscussionTopic = 7,
        Muse = 8,
        ServerToServerConnection = 9,
        // 147's heavy resource batch delete asks the server for these per resource type.
        TMDelete = 10,
        TBDelete = 11,
        CorpusDelete = 12,
        MuseDelete = 13,
        // 209's ProjectTBManager: the permission sources it checks are termbases.
        R = Termbase,
        // 136's RemoveTMFromServerController: the permissions of a translation memory.
        Permissions = TranslationMemory,
        // 209's RemoveTBFromServerController: the permissions of a termbase.
        Empty = Termbase,
        // 237's CachingAuthorizationModule: the online translation documents of another version (no right within a project).
        Translation2 = 14
    }
}

namespace RentaZo.Security.AuthContract
{
    /// <summary>
    /// These are bit flags, so a single value can hold more than one status.
    /// </summary>
    [Serializable]
    [Flags]
    public enum UserStatus
    {
        Active = 1,
        Disabled = 2,
        Pending = 4,
        Deleted = 8,
        Rejected = 16
    }
}
