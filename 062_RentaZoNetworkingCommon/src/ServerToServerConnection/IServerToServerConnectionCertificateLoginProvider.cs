/*
 * Plain interface, with no WCF contract attribute, for logging one server into another using
 * client info plus a certificate thumbprint string.
 */
using System.CodeDom.Compiler;
using Bridarix.Utils.WCF;
using RentaZo.Security.Client.Login;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerToServerConnection
{
    public interface IServerToServerConnectionCertificateLoginProvider
    {
        LoginWithCertificateResult Login(LoginWithCertificateClientInfo clientLoginInfo, string certificateThumbprint);
    }
}
