/*
 * Runs a login against the authentication provider and asks it for OIDC authentication status,
 * both keyed by a caller-supplied login id. A login id can come from GenerateLoginId and be hashed
 * with GetLoginIdHash. If a user name is given, a fresh login ticket is fetched and used to
 * encrypt the credentials. Product, UI language and login modes come from one lazily built default
 * parameter object, which also supplies the product for the lazily fetched ServerLoginInfo.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Common.WCFCommunication;
using Microsoft.AspNetCore.WebUtilities;

namespace RentaZo.Security.Client.Login.Oidc
{
	public partial class OidcLoginClient
	{
		private readonly Lazy<ClientLoginParam> defaultLoginParam;

		private readonly Lazy<ServerLoginInfo> serverLoginInfo;

		private readonly IAuthenticationProvider authenticationProvider;

		public ServerLoginInfo ServerLoginInfo => serverLoginInfo.Value;

		public OidcLoginClient(IAuthenticationProvider authenticationProvider)
		{
			this.authenticationProvider = authenticationProvider ?? throw new ArgumentNullException("authenticationProvider");
			// The parameter object carries no credentials and allows only Personal mode. Building
			// it reads the product version and UI language, so that work waits until first use.
			defaultLoginParam = new Lazy<ClientLoginParam>(() => new WinFormsClientLoginParam(null, null, isPasswordHashed: false, LoginMode.Personal));
			// The first read of ServerLoginInfo makes a blocking server call. With the default
			// thread-safety mode of Lazy, concurrent first readers share that one call.
			serverLoginInfo = new Lazy<ServerLoginInfo>(() => GetServerLoginInfo(new ServerLoginInfoRequest(defaultLoginParam.Value.ClientProduct)));
		}

		public OidcLoginResult Login(string loginId, string userName = null, string password = null)
		{
			if (loginId == null)
			{
				throw new ArgumentNullException("loginId");
			}
			// A user name without a password is rejected. A password without a user name is
			// accepted but ignored, because the credential is only built when userName is not
			// null.
			if (userName != null && password == null)
			{
				throw new ArgumentOutOfRangeException("password");
			}
			EncryptedClientCredential encryptedClientCredential = null;
			if (userName != null)
			{
				// A new ticket is fetched for every login. The task is already complete, so the
				// wait adds no blocking beyond the provider call itself.
				LoginTicket result = GetLoginTicket().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
				ClientCredential clientCredential = new ClientCredential(userName, password, isPasswordHashed: false);
				encryptedClientCredential = EncryptedClientCredential.Create(clientCredential, result);
			}
			Func<OidcClientLoginInfo, OidcLoginResult> loginFunction = GetLoginFunction();
			OidcClientLoginInfo loginInfo = new OidcClientLoginInfo
			{
				LoginId = loginId,
				EncryptedClientCredential = encryptedClientCredential,
				ClientProduct = defaultLoginParam.Value.ClientProduct,
				UILangCode = defaultLoginParam.Value.UILangCode,
				SupportedLoginModes = defaultLoginParam.Value.SupportedLoginModes
			};
			// Without a user name, EncryptedClientCredential stays null and only the login id
			// identifies the attempt.
			return loginFunction(loginInfo);
		}

		public OidcAuthenticationStatus GetOidcAuthenticationStatus(string loginId)
		{
			if (loginId == null)
			{
				throw new ArgumentNullException("loginId");
			}
			Func<string, OidcAuthenticationStatus> oidcAuthenticationStatusFunction = GetOidcAuthenticationStatusFunction();
			return oidcAuthenticationStatusFunction(loginId);
		}

		public Task<LoginTicket> GetLoginTicket()
		{
			// The provider runs synchronously on the caller's thread, so its exceptions are thrown
			// directly rather than stored in the task.
			return Task.FromResult(authenticationProvider.GetLoginTicket());
		}

		public static string GenerateLoginId()
		{
			byte[] bytes = GenerateRandomByteArray();
			// 32 random bytes encode to 43 Base64Url characters, because the encoder drops the
			// trailing padding.
			return WebEncoders.Base64UrlEncode(bytes);
		}

		public static string GetLoginIdHash(string loginId)
		{
			if (loginId == null)
			{
				throw new ArgumentNullException("loginId");
			}
			using SHA256 sHA = SHA256.Create();
			// The SHA-256 digest is also 32 bytes, giving a 43-character result. The same id
			// always yields the same hash.
			byte[] bytes = sHA.ComputeHash(Encoding.UTF8.GetBytes(loginId));
			return WebEncoders.Base64UrlEncode(bytes);
		}

		private ServerLoginInfo GetServerLoginInfo(ServerLoginInfoRequest request)
		{
			// If the provider does not also implement IServerCommon, this cast throws
			// InvalidCastException.
			return Task.FromResult(((IServerCommon)authenticationProvider).GetServerLoginInfo(request)).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
		}

		private static byte[] GenerateRandomByteArray(int numberOfBytes = 32)
		{
			byte[] array = new byte[numberOfBytes];
			using RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
			rNGCryptoServiceProvider.GetBytes(array);
			return array;
		}
	}
}
