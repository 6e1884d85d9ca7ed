/*
 * Serializable SSO login info holding the client product and UI language code, both readonly.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class SsoClientLoginInfo
    {
        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode;

        /// <summary>
        /// Builds the ClientProduct from a name and version for callers that have no ClientProduct
        /// instance; the other overload takes one ready-made.
        /// </summary>
        public SsoClientLoginInfo(string productName, RentaZoVersion productVersion, string uiLangCode)
        {
            this.ClientProduct = new ClientProduct(productName, productVersion);
            UILangCode = uiLangCode;
        }

        public SsoClientLoginInfo(ClientProduct clientProduct, string uiLangCode)
        {
            this.ClientProduct = clientProduct;
            UILangCode = uiLangCode;
        }
    }
}
