/*
 * Serializable, read-only pair of an authentication outcome and user info from an OIDC login, both
 * set once in the constructor.
 */
using System;


namespace RentaZo.Security.Client.Login.Oidc
{
	[Serializable]
	public class OidcLoginResult
	{
		public OidcLoginResult(AuthenticationResult authenticationResult, SecurityUserInfo securityUserInfo)
		{
			AuthenticationResult = authenticationResult;
			SecurityUserInfo = securityUserInfo;
		}

		public readonly AuthenticationResult AuthenticationResult;
		public readonly SecurityUserInfo SecurityUserInfo;

	}
}
