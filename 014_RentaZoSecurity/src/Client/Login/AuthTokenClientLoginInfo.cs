/*
 * Carries a client's encrypted auth token with its product and UI language code, marked
 * Serializable so the runtime serializer can move it as one object. The token array is stored as
 * given, not copied.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class AuthTokenClientLoginInfo
    {
        public AuthTokenClientLoginInfo(byte[] encryptedToken, ClientProduct clientProduct, string uiLangCode)
        {
            EncryptedAuthToken = encryptedToken;
            ClientProduct = clientProduct;
            UiLangCode = uiLangCode;
        }

        public byte[] EncryptedAuthToken { get; set; }

        public ClientProduct ClientProduct { get; set; }

        public string UiLangCode { get; set; }
    }
}
