/*
 * Pairs a response byte array with the SSO login result, both public mutable fields.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class SspiEstablishSessionResult
    {
        public byte[] Response;
        public SsoLoginResult LoginResult;
    }
}
