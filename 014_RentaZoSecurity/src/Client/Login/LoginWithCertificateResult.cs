/*
 * Serializable outcome of a certificate login: result code, session key and server version.
 * ServerVersion is an OptionalField, so serialized data without it still deserializes, leaving the
 * field null.
 */
namespace RentaZo.Security.Client.Login
{
    using System;
    using RentaZo.Activator.Common;

    [Serializable]
    public class LoginWithCertificateResult
    {
        public readonly AuthenticationResult AuthResult;
        public readonly SessionKey SessionKey;

        [System.Runtime.Serialization.OptionalField]
        public readonly RentaZoVersion ServerVersion;

        public LoginWithCertificateResult(AuthenticationResult authResult, SessionKey sessionKey, RentaZoVersion version)
        {
            AuthResult = authResult;
            SessionKey = sessionKey;
            ServerVersion = version;
        }
    }
}
