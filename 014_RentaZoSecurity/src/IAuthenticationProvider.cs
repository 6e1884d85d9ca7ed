/*
 * WCF service contract for authentication: login tickets, user-name, OIDC, SSPI, LT and auth-token
 * logins, logout, session validation and telemetry preference sync. Only members marked
 * OperationContract are exposed through WCF; LoginWithUserNamePwdHash and LoginWithGuestUser lack
 * it and exist only on the .NET interface. Twelve operations carry AnonymMethod with a client
 * type, while LogOut, GetAuthToken, SetSt, ValidateSession and SyncTelemetryPreferences do not.
 */
using System;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using RentaZo.Common;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.Login.Oidc;

namespace RentaZo.Security
{
    /// <summary>
    /// Registers GenericIdentity as a known type, so instances of it can be serialized where a more
    /// general type is declared.
    /// </summary>
    [ServiceKnownType(typeof(System.Security.Principal.GenericIdentity))]
    [ServiceContract(Namespace = "http://vendor.example/product/v1")]
    public interface IAuthenticationProvider : WCFCommunication.IServerCommon
    {
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Common)]
        LoginTicket GetLoginTicket();

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Client)]
        UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo);

        /// <summary>
        /// OidcLoginClient picks this only for servers below its 9.9.0 version threshold; newer
        /// servers get OidcLoginV2.
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Client)]
        [Obsolete("OidcLogin is deprecated, please use OidcLoginV2 instead.")]
        OidcLoginResult OidcLogin(OidcClientLoginInfo oidcClientLoginInfo);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Client)]
        OidcLoginResult OidcLoginV2(OidcClientLoginInfo oidcClientLoginInfo);

        /// <summary>
        /// Chosen by OidcLoginClient under the same 9.9.0 rule as OidcLogin.
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Client)]
        [Obsolete("GetOidcAuthenticationStatus is deprecated, please use GetOidcAuthenticationStatusV2 instead.")]
        OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Client)]
        OidcAuthenticationStatus GetOidcAuthenticationStatusV2(string loginId);

        [OperationContract]
        void LogOut(Guid sessionId);

        /// <summary>
        /// Without OperationContract, this is not callable through a WCF channel built from this
        /// contract; the same holds for LoginWithGuestUser.
        /// </summary>
        SessionKey LoginWithUserNamePwdHash(UserNamePwdHashClientLoginInfo clientLoginInfo);

        SessionKey LoginWithGuestUser(GuestClientLoginInfo clientLoginInfo);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.ConnectionParamCheck)]
        bool IsGuestEnabled();

        /// <summary>
        /// Returns token bytes and reports the login outcome through the out parameter.
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.SsoClient)]
        byte[] SspiEstablishSession( Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo, out SsoLoginResult result );

        /// <summary>
        /// Same inputs as SspiEstablishSession, but without an out parameter: everything comes back
        /// in a single result type.
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.SsoClient)]
        SspiEstablishSessionResult SspiEstablishSession2(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.SsoClient)]
        LTLoginResult LTLogin( LTClientLoginInfo clientLoginInfo );

        [OperationContract]
        byte[] GetAuthToken( GetAuthTokenParam param );

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Connection)]
        AuthTokenLoginResult AuthTokenLogin( AuthTokenClientLoginInfo tokenLoginInfo );

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.ConnectionParamCheck)]
        bool IsForgotMyPasswordFeatureEnabled();

        [OperationContract]
        void SetSt(string st);

        [OperationContract]
        void ValidateSession();

        [OperationContract]
        TelemetryCollectionConfig SyncTelemetryPreferences(ClientTelemetryPreferences pref);
    }
}
