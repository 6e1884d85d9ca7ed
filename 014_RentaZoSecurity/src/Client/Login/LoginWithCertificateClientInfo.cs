/*
 * Serializable client info for a certificate login. The UI language stays "en-gb" unless a
 * non-empty code is given.
 */
namespace RentaZo.Security.Client.Login
{
    using System;

    [Serializable]
    public class LoginWithCertificateClientInfo
    {
        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode = "en-gb";

        public LoginWithCertificateClientInfo(ClientProduct clientProduct, string uiLangCode)
        {
            ClientProduct = clientProduct;
            if (!string.IsNullOrEmpty(uiLangCode))
                UILangCode = uiLangCode;
        }
    }
}
