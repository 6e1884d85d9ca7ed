/*
 * Serializable pair of an auth-token login outcome and the user info, both readonly and fixed by
 * the constructor.
 */
using System;

namespace RentaZo.Security.Client.Login
{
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
