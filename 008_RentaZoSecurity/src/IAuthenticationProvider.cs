/*
 * Declares the WCF service contract that clients use to authenticate: user name, OIDC, SSPI single
 * sign-on, auth tokens and guest users, plus log-out, session validation and telemetry preference
 * sync. The OIDC operations pair a login call with a status query keyed by a login id. Most
 * operations carry an AnonymMethod attribute that lists client types. LogOut, GetAuthToken,
 * ValidateSession and SyncTelemetryPreferences do not carry it.
 */
using System;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.Login.Oidc;
using RentaZo.Common.Telemetry.Configuration;

namespace RentaZo.Security
{
    /// <summary>
    /// Registers GenericIdentity as a known type, so the data contract serializer accepts it where
    /// the contract declares a base type or object.
    /// </summary>
    [ServiceKnownType(typeof(System.Security.Principal.GenericIdentity))]
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IAuthenticationProvider : IServerCommon
    {
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI |
                      Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        LoginTicket GetLoginTicket();

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService | Bridarix.Utils.WCF.AuthorizationClientType.UiLessClient)]
        [OperationContract]
        UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo);

        /// <summary>
        /// Marked obsolete with error set to false, so callers still compile, with a warning.
        /// OidcLoginV2 takes the same argument and returns the same result type.
        /// </summary>
        [Obsolete("OidcLogin is deprecated, please use OidcLoginV2 instead.", false)]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService | Bridarix.Utils.WCF.AuthorizationClientType.UiLessClient)]
        [OperationContract]
        OidcLoginResult OidcLogin(OidcClientLoginInfo oidcClientLoginInfo);

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService | Bridarix.Utils.WCF.AuthorizationClientType.UiLessClient)]
        [OperationContract]
        OidcLoginResult OidcLoginV2(OidcClientLoginInfo oidcClientLoginInfo);

        [Obsolete("GetOidcAuthenticationStatus is deprecated, please use GetOidcAuthenticationStatusV2 instead.", false)]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService | Bridarix.Utils.WCF.AuthorizationClientType.UiLessClient)]
        [OperationContract]
        OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId);

        /// <summary>
        /// Returns an OidcAuthenticationStatus for the loginId. Authenticating (0) means there is
        /// no outcome yet; the other values report a failure or the kind of user that was found.
        /// </summary>
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService | Bridarix.Utils.WCF.AuthorizationClientType.UiLessClient)]
        [OperationContract]
        OidcAuthenticationStatus GetOidcAuthenticationStatusV2(string loginId);

        [OperationContract]
        void LogOut(Guid sessionId);

        /// <summary>
        /// Neither this method nor LoginWithGuestUser has an OperationContract, so WCF leaves both
        /// out of the service contract. They can be called on a direct implementation but not
        /// through a proxy.
        /// </summary>
        SessionKey LoginWithUserNamePwdHash(UserNamePwdHashClientLoginInfo clientLoginInfo);

        SessionKey LoginWithGuestUser(GuestClientLoginInfo clientLoginInfo);

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        bool IsGuestEnabled();

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        byte[] SspiEstablishSession(Guid sspiSessionId,
            byte[] clientToken,
            SsoClientLoginInfo loginInfo,
            out SsoLoginResult result);

        /// <summary>
        /// Takes the same inputs as SspiEstablishSession, but the login result comes back inside
        /// the returned object instead of through an out parameter.
        /// </summary>
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.RentaZoApplicationUI | Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        SspiEstablishSessionResult SspiEstablishSession2(
            Guid sspiSessionId,
            byte[] clientToken,
            SsoClientLoginInfo loginInfo);

        [OperationContract]
        byte[] GetAuthToken(GetAuthTokenParam param);

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        AuthTokenLoginResult AuthTokenLogin(AuthTokenClientLoginInfo tokenLoginInfo);

        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexService)]
        [OperationContract]
        bool IsForgotMyPasswordFeatureEnabled();

        [OperationContract]
        void ValidateSession();

        [OperationContract]
        TelemetryCollectionConfig SyncTelemetryPreferences(ClientTelemetryPreferences pref);
    }
}
