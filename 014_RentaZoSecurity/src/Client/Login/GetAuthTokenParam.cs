/*
 * Serializable holder for one encrypted secure key byte array, stored without copying.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class GetAuthTokenParam
    {
        public readonly byte[] EncryptedSecureKey;

        public GetAuthTokenParam(byte[] encryptedSecureKey)
        {
            EncryptedSecureKey = encryptedSecureKey;
        }
    }
}
