/*
 * Serializable login info built from a user name and a password hash, with a client product and UI
 * language that get defaults when not given. All four values can be replaced afterwards through
 * their setters.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
    [Serializable]
    public class UserNamePwdHashClientLoginInfo
    {
        string userName;
        string pwdHash;
        ClientProduct clientProduct;
        string uiLang;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// Kept as a plain string; nothing here hashes or checks it.
        /// </summary>
        public string PwdHash
        {
            get { return pwdHash; }
            set { pwdHash = value; }
        }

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
        /// Without a product argument it uses a ClientProduct named "WSAPI" at version 1.0.0, and
        /// "en-us" as the language.
        /// </summary>
        public UserNamePwdHashClientLoginInfo(string userName, string pwdHash)
        {
            this.userName = userName;
            this.pwdHash = pwdHash;
            this.clientProduct = new ClientProduct( "WSAPI", new RentaZoVersion( 1, 0, 0 ) );
            this.uiLang = "en-us";
        }

        /// <summary>
        /// Stores the caller's product as given, null included; the language still defaults to
        /// "en-us".
        /// </summary>
        public UserNamePwdHashClientLoginInfo(string userName, string pwdHash, ClientProduct clientProduct)
        {
            this.userName = userName;
            this.pwdHash = pwdHash;
            this.clientProduct = clientProduct;
            this.uiLang = "en-us";
        }
    }
}
