/*
 * Service contract for web login and logout. GetLoginTicket, user name login, auth token login,
 * Oidc login and the Oidc status check carry AnonymMethod with the Login client type; LogOut and
 * GetAuthToken do not. LogOut ends a session identified by its Guid, and GetAuthToken returns raw
 * bytes.
 */
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;
using RentaZo.Networking.Common.MiroNex.Authentication.Login;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Authentication
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IAuthenticationProviderWeb
    {
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<LoginTicket> GetLoginTicket();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<UserNameLoginResult> Login(UserNameClientLoginInfo clientLoginInfo);

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<AuthTokenLoginResult> AuthTokenLogin(AuthTokenClientLoginInfo tokenLoginInfo);

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<OidcLoginResult> OidcLogin(OidcClientLoginInfo oidcClientLoginInfo);

        /// <summary>
        /// Takes the login id as a string and returns an OidcAuthenticationStatus such as
        /// Authenticating or AuthenticationFailed.
        /// </summary>
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<OidcAuthenticationStatus> GetOidcAuthenticationStatus(string loginId);

        [OperationContract]
        Task LogOut(Guid sessionId);

        [OperationContract]
        Task<Byte[]> GetAuthToken(GetAuthTokenParam getAuthTokenParam);
    }
}
