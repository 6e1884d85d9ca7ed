using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security
{
    /// <summary>
    /// the <b>client side</b> passes this information to the SSO server for rentaZo SSO login
    /// </summary>
    [Serializable]
    public class SsoClientLoginInfo
    {
        public readonly string ProductName;
        public readonly RentaZoVersion ProductVersion;

        /// <summary>
        /// UILang code for the client, such as "en-us" or "hu" or "vi-VN".
        /// </summary>
        public readonly string UILangCode;

        /// <summary>
        /// create login info
        /// </summary>
        public SsoClientLoginInfo(string productName, RentaZoVersion productVersion, string uiLangCode)
        {
            this.ProductName = productName;
            this.ProductVersion = productVersion;
            this.UILangCode = uiLangCode;
        }
    }
}
