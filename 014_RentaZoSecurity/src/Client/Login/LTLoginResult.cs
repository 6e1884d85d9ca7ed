/*
 * Serializable pair of an authentication result and the user info, fixed at construction.
 */
using System;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class LTLoginResult
	{
		public readonly AuthenticationResult AuthResult;
		public readonly SecurityUserInfo UserInfo;

		public LTLoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo)
		{
			AuthResult = authResult;
			UserInfo = userInfo;
		}
	}
}
