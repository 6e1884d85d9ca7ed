/*
 * Runs the client side of logging in to a server through an IAuthenticationProvider, which comes
 * either from a remoting factory for a URL or from the caller directly. LoginAsync first checks a
 * local-copy user restriction, then the server's login info and version limits. It then tries SSO
 * through a token exchange, falls back to NTLM or user-name login, and turns each outcome into a
 * LoginResult. Login and LoginRequired block on asynchronous work through Result. Every request to
 * the login service goes through the protected virtual wrappers at the end, so a derived client
 * can replace how each request is made.
 */
namespace RentaZo.Security.Client.Login
{
    using RentaZo.Common;
    using System.Security.Principal;
    using RentaZo.Common.Remoting;
    using System;
    using System.Linq;
    using Bridarix.Utils.WCF;
    using Bridarix.Utils.Application;
    using Bridarix.Utils.DirectoryServices;
    using System.Runtime;
    using RentaZo.Common.WCFCommunication;
    using System.IO;
    using RentaZo.Security.Sspi;
    using RentaZo.Security.Client.DesktopApi;
    using System.Threading.Tasks;
    using RentaZo.Activator.Common;
    using RentaZo.Common.Framework;
    using System.Security.Cryptography;

    public class LoginClient : ILoginClient
    {
        /// <summary>
        /// Empty when the client is built around a provider directly. LoginAsync passes it to
        /// LoginHelper.GetLocalCopyUserData.
        /// </summary>
        private readonly string _serverUrl;
        /// <summary>
        /// The provider that server requests use, directly in GetAuthenticationOptions and through
        /// the virtual wrappers elsewhere.
        /// </summary>
        private readonly IAuthenticationProvider _authManager;
        /// <summary>
        /// Shared instance state: each SSO attempt creates a new session here and disposes it in
        /// its finally block.
        /// </summary>
        private RentazoSspiClientSession _sspiClientSession;
        /// <summary>
        /// Set by LoginRequired with the server's answer.
        /// </summary>
        private ServerLoginInfo _serverLoginInfo;

        public IAuthenticationProvider AuthenticationProvider => _authManager;

        /// <summary>
        /// A server older than this version makes LoginAsync return ServerVersionTooOld before any
        /// credential is sent.
        /// </summary>
        private static readonly RentaZoVersion _minServerVersion = new RentaZoVersion("6.5");

        #region constructors

        /// <summary>
        /// Communicates with remote rentaZo server side via remoting. 
        /// </summary>
        /// <param name="serverUrl">URL of remote server.</param>
        public LoginClient(string serverUrl, IRemotingObjectFactory remotingObjectFactory)
        {
            // The provider is requested from the factory for this URL with the factory's default
            // GUI behavior, Normal.
            _serverUrl = serverUrl;
            _authManager = remotingObjectFactory.GetAuthenticationProvider(serverUrl);
        }

        /// <summary>
        /// Communicates directly to server side.
        /// </summary>
        public LoginClient(IAuthenticationProvider authManager)
        {
            // Only the given provider is used and no server URL is kept.
            _serverUrl = string.Empty;
            _authManager = authManager;
        }
        #endregion

        public string ServerUrl => _serverUrl;

        /// <summary>
        /// Returns false only when the server reports itself as a standalone CAL server; any other
        /// answer means a login is needed. It blocks on the server-info request through Result.
        /// </summary>
        public bool LoginRequired()
        {
            // The request names the main product version from the activation handler, not a
            // product supplied by the caller.
            ServerLoginInfoRequest loginInfoRequest = new ServerLoginInfoRequest(new ClientProduct("rentaZo", RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion()));

            _serverLoginInfo = getServerLoginInfo(loginInfoRequest).Result;

            if (_serverLoginInfo.IsStandaloneCALServer)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Blocks the calling thread until LoginAsync finishes. Because Result is used, exceptions
        /// arrive wrapped in an AggregateException.
        /// </summary>
        public LoginResult Login(ClientLoginParam loginParam, ServerLoginInfo serverLoginInfo = null)
        {
            //This wrapper method will make this flow consistent with the async version
            return LoginAsync(loginParam, serverLoginInfo).Result;
        }

        /// <summary>
        /// Runs the login steps in a fixed order and returns at the first decisive one: a
        /// local-copy user mismatch, an out-of-date client or server, an SSO session, and then NTLM
        /// or user-name login. A standalone CAL server raises InvalidOperationException. The
        /// checked failures come back as a LoginResult with LoginMode NotSpecified.
        /// </summary>
        public async Task<LoginResult> LoginAsync(ClientLoginParam loginParam, ServerLoginInfo serverLoginInfo = null)
        {
            AuthenticationResult loginResult = AuthenticationResult.Failure;

            // Check if current user and login user match, if the client is for username login
            var localCopyUserData = (LoginHelper.GetLocalCopyUserData(_serverUrl));
            // User data exists only for a local-copy project on this same server. If
            // IsForcedLoginUserEqualsWithUser rejects the user name, the login stops with
            // InvalidUserType before any server call is made.
            if (localCopyUserData != null && !ClientSessionManagerLogic.IsForcedLoginUserEqualsWithUser(localCopyUserData, loginParam.SupportedLoginModes, loginParam.ClientCredential.UserName))
            {
                return new LoginResult(AuthenticationResult.InvalidUserType, null, LoginMode.NotSpecified, null, null, false);
            }

            // A caller that already holds the server's login info skips this round trip.
            if (serverLoginInfo == null)
                serverLoginInfo = await getServerLoginInfo(new ServerLoginInfoRequest(loginParam.ClientProduct)).ConfigureAwait(false);

            // LoginRequired returns false for the same condition that throws here.
            if (serverLoginInfo.IsStandaloneCALServer)
            {
                throw new InvalidOperationException("No login required for CAL sever.");
            }

            // Null when the server sent no login ticket. Every result returned from here on
            // carries this key, whatever the outcome.
            RSAParameters? serverPublicKey = serverLoginInfo.LoginTicket?.ServerPublicKey;

            // The client version is checked before the server version, so a pair that fails both
            // checks reports ClientVersionIndexOutOfDate.
            if (!loginParam.ClientProduct.Version.IsVersionMinimum(serverLoginInfo.MinClientVersion))
            {
                return new LoginResult(AuthenticationResult.ClientVersionIndexOutOfDate, null, LoginMode.NotSpecified, serverLoginInfo.ServerVersion,
                                                        serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
            }

            if (!serverLoginInfo.ServerVersion.IsVersionMinimum(_minServerVersion))
            {
                return new LoginResult(AuthenticationResult.ServerVersionTooOld, null, LoginMode.NotSpecified, serverLoginInfo.ServerVersion,
                                                        serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
            }

            // Stays invalid unless SSO or user-name login hands back a session. Its validity
            // decides whether the fallback step runs.
            var sessionKey = SessionKey.InvalidSessionKey;
            var loginTicket = serverLoginInfo.LoginTicket;

            // SSO is tried only when the client allows it and the server's SSO types fit the
            // current Windows account: a local account needs LocalOnly, and a domain account needs
            // DomainOnly.
            if (isLoginModeSupported(loginParam.SupportedLoginModes, LoginMode.Sso) && ssoTypeMatchesCurrentUser(serverLoginInfo.SupportedSsoTypes))
            {
                var ssoLoginResultWithSession = await ssoLogin(loginParam, serverLoginInfo.ServerVersion).ConfigureAwait(false);
                var loginResultSession = ssoLoginResultWithSession.Session;
                var ssoLoginResult = ssoLoginResultWithSession.LoginResult;
                sessionKey = loginResultSession;

                // A valid SSO session ends the login here with LoginMode Sso.
                if (sessionKey.IsValid())
                {
                    return new LoginResult(AuthenticationResult.Success, ssoLoginResult.UserInfo, LoginMode.Sso, serverLoginInfo.ServerVersion,
                                                            serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
                }

                // The SSO failure code is kept for the case where no user-name login follows; a
                // user-name attempt replaces it.
                loginResult = ssoLoginResult.AuthResult;
            }
            else
            {
                // When SSO is not tried, this code is what is returned if the client allows
                // neither NTLM nor user-name login.
                loginResult = AuthenticationResult.NtlmLogonMode;
            }

            // At this point sessionKey is never valid, because a valid SSO session has already
            // returned, so the fallback runs whenever the client allows NTLM or user-name login.
            // Example: with modes Sso|UserName and SsoFailure from SSO, a user-name login follows
            // and its outcome is returned, while the SSO code is dropped.
            if (isLoginModeSupported(loginParam.SupportedLoginModes, LoginMode.Ntlm, LoginMode.UserName) && !sessionKey.IsValid())
            {
                var userNameLogin = await usernameLogin(loginParam, loginTicket).ConfigureAwait(false);
                var normalLoginResultSession = userNameLogin.Session;
                var normalLoginResult = userNameLogin.LoginResult;
                sessionKey = normalLoginResultSession;

                if (sessionKey.IsValid())
                {
                    // The reported mode follows the origin the server gives the user: an Ntlm
                    // origin maps to LoginMode.Ntlm, and any other origin maps to UserName.
                    return new LoginResult(AuthenticationResult.Success, normalLoginResult.UserInfo, normalLoginResult.UserInfo.OriginType == OriginType.Ntlm ?
                                                            LoginMode.Ntlm : LoginMode.UserName, serverLoginInfo.ServerVersion, serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
                }
                else
                {
                    // The failure still carries whatever UserInfo the server returned.
                    return new LoginResult(normalLoginResult.AuthResult, normalLoginResult.UserInfo, LoginMode.NotSpecified, serverLoginInfo.ServerVersion,
                                                        serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
                }
            }
            else
            {
                // Reached when the client allows neither NTLM nor user-name login. The result is
                // the SSO failure code, or NtlmLogonMode if SSO was not tried.
                return new LoginResult(loginResult, null, LoginMode.NotSpecified, serverLoginInfo.ServerVersion,
                                                        serverLoginInfo.MinClientVersion, serverLoginInfo.IsCloudServer, serverPublicKey);
            }
        }

        /// <summary>
        /// Retrieves a bitmask of supported login options.
        /// </summary>
        /// <returns>Login options bitmask.</returns>
        public LoginMode GetAuthenticationOptions()
        {
            // Any error while asking the server yields NotSpecified instead of an exception.
            return LoginHelper.GetSupportedLoginOptions(_authManager);
        }

        #region private methods

        /// <summary>
        /// True when at least one of the required modes is set in the client's flags; for example,
        /// Ntlm|Sso satisfies (Ntlm, UserName).
        /// </summary>
        private bool isLoginModeSupported(LoginMode clientLoginModes, params LoginMode[] requiredLoginModes)
        {
            return requiredLoginModes.Any(mode => clientLoginModes.HasFlag(mode));
        }

        private bool ssoTypeMatchesCurrentUser(SsoType ssoTypes)
        {
            var isUserLocal = DirectoryUtility.IsUserLocal(WindowsIdentity.GetCurrent().Name);
            // Example: a local account with ssoTypes DomainOnly gives false. When both flags are
            // set, any account matches.
            return isUserLocal && ssoTypes.HasFlag(SsoType.LocalOnly) ||
                   !isUserLocal && ssoTypes.HasFlag(SsoType.DomainOnly);
        }

        /// <summary>
        /// Pairs the SSO result with the session key taken from it, or with an invalid key on
        /// failure.
        /// </summary>
        private class SsoLoginResultWithSession : SessionLoginResult
        {
            public SsoLoginResult LoginResult { get; }

            public SsoLoginResultWithSession(SessionKey session, SsoLoginResult loginResult) : base(session)
            {
                LoginResult = loginResult;
            }
        }

        /// <summary>
        /// Runs the SSO handshake. The local SSPI session produces a token, the server answers with
        /// its own, and that answer is fed back until one side has nothing more to send. The same
        /// sspiSessionId is sent with every round trip of one attempt. The result starts as
        /// SsoFailure and each server reply overwrites it, so the last reply decides the outcome.
        /// </summary>
        private async Task<SsoLoginResultWithSession> ssoLogin(ClientLoginParam loginParam, RentaZoVersion serverVersion)
        {
            var loginInfo = new SsoClientLoginInfo(loginParam.ClientProduct, loginParam.UILangCode);

            var sspiSessionId = Guid.NewGuid();
            // The first EstablishSession call gets an empty stream because no server token exists
            // yet.
            Stream clientToken = Stream.Null;
            byte[] serverToken = null;
            var loginResult = new SsoLoginResult { AuthResult = AuthenticationResult.SsoFailure };
            try
            {
                _sspiClientSession = new RentazoSspiClientSession();
                Stream response = _sspiClientSession.EstablishSession(clientToken, true);
                // In effect the loop runs while response is not null: a null response breaks out
                // at once, whatever IsEstablished says.
                while (!_sspiClientSession.IsEstablished || response != null)
                {
                    if (response == null)
                    {
                        break;
                    }

                    // The local token is copied into a byte array because the server call takes
                    // bytes.
                    var tokenBytes = new byte[response.Length];
                    response.Read(tokenBytes, 0, tokenBytes.Length);
                    var sspiEstablishSessionResult = await sspiEstablishSession(sspiSessionId, tokenBytes, loginInfo, serverVersion).ConfigureAwait(false);
                    loginResult = sspiEstablishSessionResult.LoginResult;
                    serverToken = sspiEstablishSessionResult.Response;
                    // A server token goes back into the local session, and the loop continues with
                    // its reply. The MemoryStream is disposed when continue leaves the using
                    // block.
                    if (serverToken != null)
                    {
                        using (clientToken = new MemoryStream(serverToken))
                        {
                            response = _sspiClientSession.EstablishSession(clientToken, true);
                            continue;
                        }
                    }

                    // No server token ends the exchange, and the last LoginResult then decides the
                    // outcome.
                    response = null;
                }
            }
            catch (Exception)
            {
                // Any exception during the exchange, local or remote, becomes FailedAnyway with no
                // user info and an invalid session, instead of propagating.
                loginResult.AuthResult = AuthenticationResult.FailedAnyway;
                loginResult.UserInfo = null;
                return new SsoLoginResultWithSession(SessionKey.InvalidSessionKey, loginResult);
            }
            finally
            {
                // Runs on every path, including the early return from the catch block.
                _sspiClientSession?.Dispose();
            }

            // Success alone is not enough, because a null UserInfo would leave no session key to
            // return.
            if (loginResult.AuthResult == AuthenticationResult.Success && loginResult.UserInfo != null)
            {
                return new SsoLoginResultWithSession(loginResult.UserInfo.SessionKey, loginResult);
            }

            return new SsoLoginResultWithSession(SessionKey.InvalidSessionKey, loginResult);
        }

        /// <summary>
        /// The same pairing as SsoLoginResultWithSession, for the user-name login result.
        /// </summary>
        private class UserNameLoginResultWithSession : SessionLoginResult
        {
            public UserNameLoginResult LoginResult { get; }

            public UserNameLoginResultWithSession(SessionKey session, UserNameLoginResult loginResult) : base(session)
            {
                LoginResult = loginResult;
            }
        }

        /// <summary>
        /// Sends the client credential for NTLM or user-name login, combining it with a login
        /// ticket through EncryptedClientCredential.Create.
        /// </summary>
        private async Task<UserNameLoginResultWithSession> usernameLogin(ClientLoginParam loginParam, LoginTicket loginTicket)
        {
            // When the server info carried no ticket, one is fetched separately, which adds a
            // round trip.
            if (loginTicket == null)
                loginTicket = await getLoginTicket().ConfigureAwait(false);

            var encryptedCredential = EncryptedClientCredential.Create(loginParam.ClientCredential, loginTicket);
            var userNameClientLoginInfo = new UserNameClientLoginInfo(encryptedCredential, loginParam.ClientProduct, loginParam.UILangCode, loginParam.SupportedLoginModes);
            var userNameLoginResult = await login(userNameClientLoginInfo).ConfigureAwait(false);

            // As with SSO, the session key is taken from UserInfo, and only after a Success
            // result.
            if (userNameLoginResult.AuthResult == AuthenticationResult.Success && userNameLoginResult.UserInfo != null)
            {
                return new UserNameLoginResultWithSession(userNameLoginResult.UserInfo.SessionKey, userNameLoginResult);
            }
            else
            {
                return new UserNameLoginResultWithSession(SessionKey.InvalidSessionKey, userNameLoginResult);
            }
        }

        /// <summary>
        /// Base for both result wrappers, so LoginAsync reads the session key the same way after
        /// either attempt.
        /// </summary>
        private class SessionLoginResult
        {
            public SessionKey Session { get; }

            public SessionLoginResult(SessionKey session)
            {
                Session = session;
            }
        }

        #endregion

        #region Wrapper methods around auth manager that can be overriden in derived clients.
        /// <summary>
        /// The base versions call the provider synchronously and wrap the answer in a completed
        /// task, so the work is done before the task is returned. Here the provider must also
        /// implement IServerCommon, or the cast throws InvalidCastException.
        /// </summary>
        protected virtual Task<ServerLoginInfo> getServerLoginInfo(ServerLoginInfoRequest request)
        {
            return Task.FromResult(((IServerCommon)_authManager).GetServerLoginInfo(request));
        }

        /// <summary>
        /// Sends the prepared login info; LoginAsync reads AuthResult and UserInfo from the answer.
        /// </summary>
        protected virtual Task<UserNameLoginResult> login(UserNameClientLoginInfo clientLoginInfo)
        {
            return Task.FromResult(_authManager.Login(clientLoginInfo));
        }

        /// <summary>
        /// Sends one client token and returns the server's reply token together with the current
        /// login result.
        /// </summary>
        protected virtual Task<SspiEstablishSessionResult> sspiEstablishSession(Guid sspiSessionId, byte[] clientToken, SsoClientLoginInfo loginInfo, RentaZoVersion serverVersion)
        {
            // Servers at RentaZo90 or newer return the result in one call. Older servers use the
            // out-parameter form, which runs on a worker task.
            if (serverVersion.IsVersionMinimum(ServerMinVersions.RentaZo90))
            {
                return Task.FromResult(_authManager.SspiEstablishSession2(sspiSessionId, clientToken, loginInfo));
            }

            // The out parameter and the returned token are packed into the same
            // SspiEstablishSessionResult shape the newer call returns, so ssoLogin handles both
            // servers alike.
            return Task.Factory.StartNew(() =>
            {
                var serverToken = _authManager.SspiEstablishSession(sspiSessionId, clientToken, loginInfo, out var loginResult);
                return new SspiEstablishSessionResult { LoginResult = loginResult, Response = serverToken };
            });
        }

        /// <summary>
        /// Called only by usernameLogin, when the server info carried no ticket.
        /// </summary>
        protected virtual Task<LoginTicket> getLoginTicket()
        {
            return Task.FromResult(_authManager.GetLoginTicket());
        }
        #endregion
    }
}
