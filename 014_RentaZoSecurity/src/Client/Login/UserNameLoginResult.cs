/*
 * Serializable pair of a user-name login outcome and the user info, both readonly and fixed by the
 * constructor.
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
