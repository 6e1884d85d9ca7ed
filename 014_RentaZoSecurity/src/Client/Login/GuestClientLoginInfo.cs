/*
 * Serializable login info for a guest, holding only the client product and UI language.
 */
using System;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class GuestClientLoginInfo
    {
        ClientProduct clientProduct;
        string uiLang;

        public ClientProduct ClientProduct
        {
            get { return clientProduct; }
            set { clientProduct = value; }
        }

        public string UiLang
        {
            get { return uiLang; }
            set { uiLang = value; }
        }

        /// <summary>
        /// The UI language starts as "en-us" and can be changed later through UiLang.
        /// </summary>
        public GuestClientLoginInfo(ClientProduct clientProduct)
        {
            this.clientProduct = clientProduct;
            this.uiLang = "en-us";
        }
    }
}
