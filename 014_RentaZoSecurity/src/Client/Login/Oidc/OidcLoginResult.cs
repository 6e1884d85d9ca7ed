/*
 * Serializable result of an OIDC login: the authentication outcome and the user info, both fixed
 * at construction.
 */
using System;

namespace RentaZo.Security.Client.Login.Oidc
{
    [Serializable]
    public class OidcLoginResult
    {
        public readonly AuthenticationResult AuthenticationResult;
        /// <summary>
        /// The constructor stores whatever is passed, including null, without checking.
        /// </summary>
        public readonly SecurityUserInfo SecurityUserInfo;

        public OidcLoginResult(AuthenticationResult authenticationResult, SecurityUserInfo securityUserInfo )
        {
            this.AuthenticationResult = authenticationResult;
            this.SecurityUserInfo = securityUserInfo;
        }
    }
}
