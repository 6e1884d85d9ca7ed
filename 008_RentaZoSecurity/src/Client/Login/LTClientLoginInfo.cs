/*
 * Immutable, serializable login data from a client: product, UI language code and two encrypted
 * byte arrays. The constructor sets every field once.
 */
using RentaZo.Security.Client.Login;
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class LTClientLoginInfo
    {
        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode;

        public readonly byte[] EncryptedTgt;
        public readonly byte[] EncryptedST;

        /// <summary>
        /// The arrays are stored as references, not copied, so later changes to the caller's arrays
        /// show through these readonly fields.
        /// </summary>
        public LTClientLoginInfo(ClientProduct clientProduct, string uiLangCode, byte[] encryptedTgt, byte[] encryptedSt)
        {
            ClientProduct = clientProduct;
            UILangCode = uiLangCode;
            EncryptedTgt = encryptedTgt;
            EncryptedST = encryptedSt;
        }
    }
}
