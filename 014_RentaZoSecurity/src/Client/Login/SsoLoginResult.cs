/*
 * Mutable serializable SSO login result with public fields for the outcome, user info, server
 * version and minimum client version.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class SsoLoginResult
    {
        public AuthenticationResult AuthResult;
        public SecurityUserInfo UserInfo;
        public RentaZoVersion ServerVersion;
        public RentaZoVersion MinClientVersion;

        /// <summary>
        /// UserInfo starts as null; the other fields keep their defaults until set.
        /// </summary>
        public SsoLoginResult()
        {
            UserInfo = null;
        }
    }
}
