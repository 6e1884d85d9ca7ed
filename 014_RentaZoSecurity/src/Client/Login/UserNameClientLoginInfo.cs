/*
 * Serializable user-name login info: the encrypted credential, client product, UI language code
 * and supported login modes, all readonly.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class UserNameClientLoginInfo
    {
        public readonly EncryptedClientCredential EncryptedClientCredential;
        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode;
        public readonly LoginMode SupportedLoginModes;

        /// <summary>
        /// Takes the credential in encrypted form, as EncryptedClientCredential.Create produces it
        /// from a ClientCredential and a LoginTicket.
        /// </summary>
        public UserNameClientLoginInfo(EncryptedClientCredential encryptedClientCredential, ClientProduct clientProduct, string uiLangCode, LoginMode supportedLoginModes)
        {
            this.EncryptedClientCredential = encryptedClientCredential;
            this.ClientProduct = clientProduct;
            UILangCode = uiLangCode;
            SupportedLoginModes = supportedLoginModes;
        }
    }
}
