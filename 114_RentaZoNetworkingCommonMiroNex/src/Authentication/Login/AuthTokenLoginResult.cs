/*
 * Returns an AuthenticationResult together with a SecurityUserInfo as one serializable result;
 * both are set only in the constructor.
 */
using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	[Serializable]
	public class AuthTokenLoginResult
	{
		public AuthenticationResult AuthResult { get; private set; }
		public SecurityUserInfo UserInfo { get; private set; }

		public AuthTokenLoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo)
		{
			AuthResult = authResult;
			UserInfo = userInfo;
		}
	}
}
