/*
 * Immutable login data for the server side. Each of the three classes only copies its constructor
 * arguments into readonly fields and checks nothing, so nulls pass through unchanged.
 * UserNameServerLoginInfo nests a ClientCredential, while the certificate variant can be built
 * straight from the client-side info object.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security.Server.Login {
    public class ClientCredential {

        public readonly string UserName;
        public readonly string Password;
        /// <summary>
        /// Only stored next to Password; nothing here hashes or compares the password.
        /// </summary>
        public readonly bool IsPasswordHashed;

        public ClientCredential(string userName, string password, bool isPasswordHashed) {
            this.UserName = userName;
            this.Password = password;
            this.IsPasswordHashed = isPasswordHashed;
        }
    }

    public class LoginWithCertificateServerInfo {

        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode;
        public readonly string CertificateThumbPrint;

        /// <summary>
        /// Takes ClientProduct and UILangCode from clientInfo and chains below, where the
        /// thumbprint becomes the first argument; a null clientInfo throws NullReferenceException.
        /// </summary>
        public LoginWithCertificateServerInfo(LoginWithCertificateClientInfo clientInfo, string certificateThumbPrint) :
            this(certificateThumbPrint, clientInfo.ClientProduct, clientInfo.UILangCode) {
        }

        public LoginWithCertificateServerInfo(string certificateThumbPrint, ClientProduct clientProduct, string uiLangCode) {
            this.CertificateThumbPrint = certificateThumbPrint;
            this.ClientProduct = clientProduct;
            this.UILangCode = uiLangCode;
        }
    }

    public class UserNameServerLoginInfo {

        public readonly ClientCredential ClientCredential;
        public readonly ClientProduct ClientProduct;
        public readonly string UILangCode;
        public readonly LoginMode SupportedLoginModes;

        public UserNameServerLoginInfo(ClientCredential clientCredential, ClientProduct clientProduct, string uiLangCode, LoginMode supportedLoginModes) {
            this.ClientCredential = clientCredential;
            this.ClientProduct = clientProduct;
            this.UILangCode = uiLangCode;
            this.SupportedLoginModes = supportedLoginModes;
        }
    }
} // ns RentaZo.Security.Server.Login
