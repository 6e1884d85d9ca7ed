/*
 * Serializable, read-only pair of an authentication outcome and the user info for a token login,
 * both fixed by the constructor.
 */
using System;


namespace RentaZo.Security.Client.Login
{
	/// <summary>
	/// AuthenticationResult wrapper.
	/// </summary>
    [Serializable]
	public class AuthTokenLoginResult
	{
        public readonly AuthenticationResult AuthResult;
        
		public readonly SecurityUserInfo UserInfo;

		public AuthTokenLoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo)
		{
		    AuthResult = authResult;
			UserInfo = userInfo;
		}
	}
	
}
