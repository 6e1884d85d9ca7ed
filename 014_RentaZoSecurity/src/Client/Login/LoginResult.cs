/*
 * Collects what a legacy login returns: the authentication result, user info, chosen login mode,
 * server and minimum client versions, cloud flag, LT connection state and an optional server RSA
 * public key. All fields are readonly and set once by the constructor, and the SessionKey property
 * derives the key from them.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.LanguageTerminal;
using System.Security.Cryptography;

namespace RentaZo.Security.Client.Login.Legacy
{
    public class LoginResult
    {
        public readonly AuthenticationResult AuthResult;
        public readonly SecurityUserInfo UserInfo;
        public readonly LoginMode LoginMode;
        public readonly RentaZoVersion ServerVersion;
        public readonly RentaZoVersion MinClientVersion;
        public readonly bool IsCloudServer;
        public readonly LTConnectionState LtConnectionState;
        /// <summary>
        /// Null when no server public key was supplied.
        /// </summary>
        public readonly RSAParameters? ServerPublicKey;

        /// <summary>
        /// Returns the user's session key only when UserInfo is present and the login mode is not
        /// None; otherwise InvalidSessionKey, so a failed login with null UserInfo yields a key
        /// with Guid.Empty.
        /// </summary>
        public SessionKey SessionKey
        {
            get
            {
                if (UserInfo != null && LoginMode.None != LoginMode)
                {
                    return UserInfo.SessionKey;
                }

                return SessionKey.InvalidSessionKey;
            }
        }

        public LoginResult(AuthenticationResult authResult, SecurityUserInfo userInfo, LoginMode loginMode, RentaZoVersion serverVersion, RentaZoVersion minClientVersion, bool isCloudServer, LTConnectionState ltConnState, RSAParameters? serverPublicKey)
        {
            AuthResult = authResult;
            UserInfo = userInfo;
            LoginMode = loginMode;
            ServerVersion = serverVersion;
            MinClientVersion = minClientVersion;
            IsCloudServer = isCloudServer;
            LtConnectionState = ltConnState;
            ServerPublicKey = serverPublicKey;
        }
    }
}
