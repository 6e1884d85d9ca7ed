/*
 * Bundles an AuthenticationResult with a SecurityUserInfo as a serializable result. Each property
 * is named after its type, and both are fixed by the constructor.
 */
using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	[Serializable]
	public class OidcLoginResult
	{
		public AuthenticationResult AuthenticationResult { get; private set; }
		public SecurityUserInfo SecurityUserInfo { get; private set; }

		public OidcLoginResult(AuthenticationResult authenticationResult, SecurityUserInfo securityUserInfo)
		{
			AuthenticationResult = authenticationResult;
			SecurityUserInfo = securityUserInfo;
		}
	}
}
