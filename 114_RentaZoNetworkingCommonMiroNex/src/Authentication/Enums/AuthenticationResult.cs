/*
 * Outcomes of a login attempt, covering success, bad credentials, disabled or locked accounts,
 * version and product mismatches, single sign-on, certificate and Oidc cases. Values follow
 * declaration order from 0, so the default is Success, and adding a member anywhere but the end
 * renumbers the rest.
 */
namespace RentaZo.Networking.Common.MiroNex.Authentication.Enums
{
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
        OidcUserRejected
    }
}
