/*
 * Implements the desktop authentication contract as a thin HTTP proxy. Each login, session and
 * feature-query method posts to a route under the authentication-provider prefix through the
 * blocking helpers inherited from CompatibilityServiceBase, and returns the deserialized reply.
 * The two IServerCommon members are not posted here; they delegate to z.Service. z is also handed
 * to the base as a base service, so HttpClient and request-message init actions set on this object
 * reach it too. Two older OIDC members throw instead of calling the server.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Net.Http;
using MCancellationTokenSource = System.Threading.CancellationTokenSource;
using MCancellationToken = System.Threading.CancellationToken;
using Bridarix.Utils.WCF.Server;
using RentaZo.Security;
using RentaZo.Security.Client.Login;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Common.WCFCommunication;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Server.Api.Desktop.Model.Security;

namespace RentaZo.Desktop.Client.QuaroRex.Services {
    public class AuthenticationProviderService : CompatibilityServiceBase, IAuthenticationProvider, IServerCommon, ICompatibilityService<IAuthenticationProvider> {
        /// <summary>
        /// Route prefix. Each method appends a kebab-case form of its own name, so OidcLoginV2
        /// posts to authentication-provider/oidc-login-v-2. A renamed route must match the server
        /// exactly.
        /// </summary>
        const string apiUrl = "authentication-provider";

        private ICompatibilityService<IServerCommon> z;

        /// <summary>
        /// z goes into the base-services array so that the init-action setters cascade to it. It is
        /// also kept in a field for the explicit IServerCommon members below.
        /// </summary>
        public AuthenticationProviderService(ILogger<AuthenticationProviderService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter,
            ICompatibilityService<IServerCommon> z) : base(logger, client, awaiter, new ICompatibilityService[] { z }) {
            this.z = z;
        }

        /// <summary>
        /// Always null here, because the methods below build their request URLs from apiUrl.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        /// <summary>
        /// Returns this instance, so whoever asks the compatibility wrapper for the contract
        /// receives this proxy.
        /// </summary>
        public IAuthenticationProvider Service => this;

        /// <summary>
        /// The base class reads this through BuildCallerAction and stamps it on every outgoing
        /// request as the caller service type.
        /// </summary>
        public override Type GetServiceContractType() {
            return typeof(IAuthenticationProvider);
        }

        /// <summary>
        /// Uses the body-less PostSync overload: no request object is sent, only the route and the
        /// caller tag.
        /// </summary>
        public LoginTicket GetLoginTicket() {
            return PostSync<LoginTicket>($"{apiUrl}/get-login-ticket", nameof(GetLoginTicket));
        }

        public UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo) {
            return PostSyncWith<UserNameClientLoginInfo, UserNameLoginResult>($"{apiUrl}/login", clientLoginInfo, nameof(Login));
        }

        /// <summary>
        /// Always throws NotSupportedException without contacting the server, so callers must use
        /// OidcLoginV2.
        /// </summary>
        public Security.Client.Login.Oidc.OidcLoginResult OidcLogin(Security.Client.Login.Oidc.OidcClientLoginInfo oidcClientLoginInfo) {
            throw new NotSupportedException("Obsolete API.");
        }

        public Security.Client.Login.Oidc.OidcLoginResult OidcLoginV2(Security.Client.Login.Oidc.OidcClientLoginInfo oidcClientLoginInfo) {
            return PostSyncWith<Security.Client.Login.Oidc.OidcClientLoginInfo, Security.Client.Login.Oidc.OidcLoginResult>($"{apiUrl}/oidc-login-v-2", oidcClientLoginInfo, nameof(OidcLoginV2));
        }

        /// <summary>
        /// Always throws like OidcLogin; GetOidcAuthenticationStatusV2 is the working call.
        /// </summary>
        public Security.Client.Login.Oidc.OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId) {
            throw new NotSupportedException("Obsolete API.");
        }

        public Security.Client.Login.Oidc.OidcAuthenticationStatus GetOidcAuthenticationStatusV2(string loginId) {
            return PostSyncWith<string, Security.Client.Login.Oidc.OidcAuthenticationStatus>($"{apiUrl}/get-oidc-authentication-status-v-2", loginId, nameof(GetOidcAuthenticationStatusV2));
        }

        /// <summary>
        /// Uses the void PostSyncWith overload, so no reply is deserialized. A failure shows up
        /// only as the rethrown exception.
        /// </summary>
        public void LogOut(Guid sessionId) {
            PostSyncWith($"{apiUrl}/log-out", sessionId, nameof(LogOut));
        }

        public SessionKey LoginWithUserNamePwdHash(UserNamePwdHashClientLoginInfo clientLoginInfo) {
            return PostSyncWith<UserNamePwdHashClientLoginInfo, SessionKey>($"{apiUrl}/login-with-user-name-pwd-hash", clientLoginInfo, nameof(LoginWithUserNamePwdHash));
        }

        public SessionKey LoginWithGuestUser(GuestClientLoginInfo clientLoginInfo) {
            return PostSyncWith<GuestClientLoginInfo, SessionKey>($"{apiUrl}/login-with-guest-user", clientLoginInfo, nameof(LoginWithGuestUser));
        }

        public bool IsGuestEnabled() {
            return PostSync<bool>($"{apiUrl}/is-guest-enabled", nameof(IsGuestEnabled));
        }

        /// <summary>
        /// The three arguments travel as one SspiEstablishSession_REQUEST body. The response DTO
        /// carries both the out value, copied from r.result, and the return value, taken from
        /// r.RETURN.
        /// </summary>
        public byte[] SspiEstablishSession(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo, out SsoLoginResult result) {
            var r = PostSyncWith<SspiEstablishSession_REQUEST, SspiEstablishSession_RESPONSE>($"{apiUrl}/sspi-establish-session",
                new SspiEstablishSession_REQUEST(sspiSessionId, clientToken, loginInfo),
                nameof(SspiEstablishSession));
            result = r.result;
            return r.RETURN;
        }

        /// <summary>
        /// Same arguments as SspiEstablishSession, but the server's reply is returned as one result
        /// object instead of being split into an out parameter.
        /// </summary>
        public SspiEstablishSessionResult SspiEstablishSession2(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo) {
            return PostSyncWith<SspiEstablishSession2_REQUEST, SspiEstablishSessionResult>($"{apiUrl}/sspi-establish-session-2", new SspiEstablishSession2_REQUEST(sspiSessionId, clientToken, loginInfo), nameof(SspiEstablishSession2));
        }

        public byte[] GetAuthToken(GetAuthTokenParam param) {
            return PostSyncWith<GetAuthTokenParam, byte[]>($"{apiUrl}/get-auth-token", param, nameof(GetAuthToken));
        }

        public AuthTokenLoginResult AuthTokenLogin(AuthTokenClientLoginInfo tokenLoginInfo) {
            return PostSyncWith<AuthTokenClientLoginInfo, AuthTokenLoginResult>($"{apiUrl}/auth-token-login", tokenLoginInfo, nameof(AuthTokenLogin));
        }

        public bool IsForgotMyPasswordFeatureEnabled() {
            return PostSync<bool>($"{apiUrl}/is-forgot-my-password-feature-enabled", nameof(IsForgotMyPasswordFeatureEnabled));
        }

        /// <summary>
        /// Posts no body and reads no reply; returning normally is the only success signal.
        /// </summary>
        public void ValidateSession() {
            PostSync($"{apiUrl}/validate-session", nameof(ValidateSession));
        }

        public TelemetryCollectionConfig SyncTelemetryPreferences(ClientTelemetryPreferences pref) {
            return PostSyncWith<ClientTelemetryPreferences, TelemetryCollectionConfig>($"{apiUrl}/sync-telemetry-preferences", pref, nameof(SyncTelemetryPreferences));
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IServerCommon reference. It does not
        /// post under apiUrl but calls z.Service directly.
        /// </summary>
        void IServerCommon.Ping() {
            z.Service.Ping();
        }

        /// <summary>
        /// Also delegates to z.Service, passing the request through and returning its reply
        /// unchanged.
        /// </summary>
        Security.Client.Login.ServerLoginInfo IServerCommon.GetServerLoginInfo(ServerLoginInfoRequest request) {
            return z.Service.GetServerLoginInfo(request);
        }
    }
}
