/*
 * Serializable, read-only pair of an authentication outcome and user info from a user-name login.
 */
using System;


namespace RentaZo.Security.Client.Login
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
