/*
 * Pairs an AuthenticationResult with a SecurityUserInfo through public readonly fields instead of
 * properties, so only the constructor can assign them.
 */
using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	[Serializable]
	public class UserNameLoginResult
	{
		public readonly AuthenticationResult AuthResult;
		public readonly SecurityUserInfo UserInfo;

		public UserNameLoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo)
		{
			AuthResult = authResult;
			UserInfo = userInfo;
		}
	}
}
