/*
 * Immutable, serializable pair of an authentication result and user info, both set once by the
 * constructor.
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
