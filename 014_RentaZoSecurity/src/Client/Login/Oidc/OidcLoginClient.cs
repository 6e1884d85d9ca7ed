/*
 * Drives OIDC login from the client side on top of an IAuthenticationProvider. The constructor
 * only stores the provider and sets up two lazy values: default login parameters for
 * LoginMode.Oidc, and the server's login info, fetched from the provider on first use. Login and
 * GetOidcAuthenticationStatus both read that server info to choose between the V2 provider
 * operations and the older ones, so whichever runs first also performs the server-info request.
 * The static helpers create a random login id and a SHA-256 hash of a login id, both
 * Base64Url-encoded.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Activator.Common;
using Microsoft.AspNetCore.WebUtilities;

namespace RentaZo.Security.Client.Login.Oidc
{
    public class OidcLoginClient
    {
        private readonly IAuthenticationProvider authenticationProvider;
        /// <summary>
        /// Built once, on first use; supplies the client product, UI language and supported login
        /// modes to every login request and to the server-info request.
        /// </summary>
        private readonly Lazy<ClientLoginParam> defaultLoginParam;
        private readonly Lazy<ServerLoginInfo> serverLoginInfo;

        public OidcLoginClient(IAuthenticationProvider authenticationProvider)
        {
            this.authenticationProvider = authenticationProvider ?? throw new ArgumentNullException(nameof(authenticationProvider));

            this.defaultLoginParam = new Lazy<ClientLoginParam>(() =>
            {
                return new WinFormsClientLoginParam(null, null, false, LoginMode.Oidc);
            });

            // Reads defaultLoginParam for the client product. A factory-based Lazy<T> also caches
            // an exception, so if the first server-info request fails, every later access rethrows
            // that failure instead of retrying.
            this.serverLoginInfo = new Lazy<ServerLoginInfo>(() =>
            {
                return GetServerLoginInfo(new ServerLoginInfoRequest(defaultLoginParam.Value.ClientProduct));
            });
        }

        /// <summary>
        /// Server data for connecting to the server
        /// </summary>
        public ServerLoginInfo ServerLoginInfo => serverLoginInfo.Value;

        /// <summary>
        /// Login to the server with OIDC authentication
        /// </summary>
        /// <param name="loginId">Login id which should be used when logging in</param>
        /// <param name="userName">Username for encrypting the initiating user</param>
        /// <param name="password">Password for encrypting the initiating user</param>
        /// <returns>Returns the result of the login and the information for the RentaZo client</returns>
        public OidcLoginResult Login(string loginId, string userName = null, string password = null)
        {
            if (loginId == null)
            {
                throw new ArgumentNullException(nameof(loginId));
            }

            // A password without a user name is accepted and ignored, because only userName
            // decides whether a credential is built.
            if (userName != null && password == null)
            {
                throw new ArgumentOutOfRangeException(nameof(password));
            }

            EncryptedClientCredential encCredential = null;
            if (userName != null)
            {
                // A fresh ticket is requested on every call that has credentials, and this happens
                // before the server version is read.
                var loginTicket = GetLoginTicket().ConfigureAwait(false).GetAwaiter().GetResult();
                var cc = new ClientCredential(userName, password, false);
                encCredential = EncryptedClientCredential.Create(cc, loginTicket);
            }

            // Reading the server version here triggers the server-info request on the first login.
            var loginFunction = GetLoginFunction();

            // Without userName, EncryptedClientCredential stays null, and only the login id and
            // the default parameters are sent.
            var oidcClientLoginInfo = new OidcClientLoginInfo
            {
                LoginId = loginId,
                EncryptedClientCredential = encCredential,
                ClientProduct = defaultLoginParam.Value.ClientProduct,
                UILangCode = defaultLoginParam.Value.UILangCode,
                SupportedLoginModes = defaultLoginParam.Value.SupportedLoginModes
            };

            return loginFunction(oidcClientLoginInfo);
        }

        /// <summary>
        /// Returns the authentication status of the client
        /// </summary>
        /// <param name="loginId">Login id to get the status</param>
        public OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId)
        {
            if (loginId == null)
            {
                throw new ArgumentNullException(nameof(loginId));
            }

            var getAuthenticationStatusFunction = GetOidcAuthenticationStatusFunction();

            return getAuthenticationStatusFunction(loginId);
        }

        /// <summary>
        /// Gets a login ticket from the server
        /// </summary>
        public Task<LoginTicket> GetLoginTicket()
        {
            // Task.FromResult evaluates the provider call on the calling thread before any task
            // exists. The returned task is therefore already completed, and a provider exception
            // is thrown directly rather than stored in the task.
            return Task.FromResult(authenticationProvider.GetLoginTicket());
        }

        /// <summary>
        /// Generates a random login id
        /// </summary>
        public static string GenerateLoginId()
        {
            var byteArray = GenerateRandomByteArray();

            // 32 random bytes encode to a 43-character Base64Url string with no padding.
            return WebEncoders.Base64UrlEncode(byteArray);
        }

        /// <summary>
        /// Returns the sha256 hash of the login id encoded as Base64Url
        /// </summary>
        public static string GetLoginIdHash(string loginId)
        {
            if (loginId == null)
            {
                throw new ArgumentNullException(nameof(loginId));
            }

            using (var sha256 = SHA256.Create())
            {
                // The same login id always yields the same 32-byte digest, which encodes to 43
                // Base64Url characters.
                var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(loginId));

                return WebEncoders.Base64UrlEncode(bytes);
            }
        }

        private ServerLoginInfo GetServerLoginInfo(ServerLoginInfoRequest request)
        {
            // The request runs synchronously; wrapping it in a completed task and blocking on it
            // adds no asynchrony.
            return Task.FromResult(authenticationProvider.GetServerLoginInfo(request)).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private Func<RentaZo.Security.Client.Login.Oidc.OidcClientLoginInfo, OidcLoginResult> GetLoginFunction()
        {
            Func<RentaZo.Security.Client.Login.Oidc.OidcClientLoginInfo, OidcLoginResult> loginFunction;

            // If IsVersionMinimum accepts 9.9.0, calls go to OidcLoginV2; for an older server,
            // such as 9.8.x, they go to the obsolete OidcLogin.
            if (serverLoginInfo.Value.ServerVersion.IsVersionMinimum(new RentaZoVersion(9, 9, 0)))
            {
                loginFunction = new Func<OidcClientLoginInfo, OidcLoginResult>(authenticationProvider.OidcLoginV2);
            }
            else
            {
                loginFunction = new Func<OidcClientLoginInfo, OidcLoginResult>(authenticationProvider.OidcLogin);
            }

            return loginFunction;
        }

        private Func<string, OidcAuthenticationStatus> GetOidcAuthenticationStatusFunction()
        {
            Func<string, OidcAuthenticationStatus> oidcAuthenticationStatusFunction;
            // Uses the same cached server info and 9.9.0 threshold as GetLoginFunction, so login
            // and status queries use the same operation generation for a given server.
            if (serverLoginInfo.Value.ServerVersion.IsVersionMinimum(new RentaZoVersion(9, 9, 0)))
            {
                oidcAuthenticationStatusFunction = new Func<string, OidcAuthenticationStatus>(authenticationProvider.GetOidcAuthenticationStatusV2);
            }
            else
            {
                oidcAuthenticationStatusFunction = new Func<string, OidcAuthenticationStatus>(authenticationProvider.GetOidcAuthenticationStatus);
            }

            return oidcAuthenticationStatusFunction;
        }

        private static byte[] GenerateRandomByteArray(int numberOfBytes = 32)
        {
            var byteArray = new byte[numberOfBytes];

            // Uses a cryptographic random generator; the array is filled in place and stays valid
            // after the generator is disposed.
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(byteArray);

                return byteArray;
            }
        }
    }
}
