/*
 * Immutable outcome of a client login, bundling the server's answer with version details.
 * SessionKey derives from it the key a caller should use.
 */
using System.Security.Cryptography;
using RentaZo.Activator.Common;


namespace RentaZo.Security.Client.Login
{
	public class LoginResult
	{
		public LoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo, LoginMode loginMode, RentaZoVersion serverVersion, RentaZoVersion minClientVersion, bool isCloudServer, RSAParameters? serverPublicKey = null)
		{
		    AuthResult = authResult;
			UserInfo = userInfo;
			LoginMode = loginMode;
			ServerVersion = serverVersion;
			MinClientVersion = minClientVersion;
			IsCloudServer = isCloudServer;
			ServerPublicKey = serverPublicKey;
		}

		public readonly AuthenticationResult AuthResult;
		
		public readonly SecurityUserInfo UserInfo;
		
		public readonly LoginMode LoginMode;
		
		public readonly RentaZoVersion ServerVersion;
		
		public readonly RentaZoVersion MinClientVersion;

		public readonly bool IsCloudServer;

		public readonly RSAParameters? ServerPublicKey;

		public SessionKey SessionKey
		{
			get
			{
				// Returns InvalidSessionKey when there is no user info or the login mode is None,
				// so callers get a key whose IsValid() is false instead of a null reference.
				if (UserInfo == null || LoginMode == LoginMode.None)
					return SessionKey.InvalidSessionKey;
				
				return UserInfo.SessionKey;
			}
		}
	}

}
