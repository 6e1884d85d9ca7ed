namespace RentaZo.Security
{
    /// <summary>
    /// Codes travel between client and server as numbers. Only Success is pinned to 0 and the rest
    /// follow in declaration order, so new members go at the end and none may be reordered.
    /// </summary>
    public enum AuthenticationResult
    {
        Success = 0,
        InvalidUsername,
        InvalidPassword,
        LogonDisabled,
        InvalidParams,
        UnsupportedClientVersion,
        UnsupportedServerVersion,
        UnsupportedProduct, //Login product is not compatible with client product.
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
        NoUserForCertificate, //No RentazoUser found with matching certificate details
        PasswordExpired, //The password was expired before login
        OidcAuthInProgress, //OIDC authentication is in progress
        OidcAuthFailed, //OIDC authentication FAILED
        NewOidcUserCreated, //A new OIDC user was created
        OidcUserDisabled, //OIDC user is disabled
        OidcUserPending, //OIDC user is pending
        OidcUserRejected //OIDC user is rejected
    }
}
