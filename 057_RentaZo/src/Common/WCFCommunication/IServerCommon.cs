/*
 * WCF contract exposed under the service name IAuthenticationProvider, with a ping and a login
 * info request, each tagged with an AnonymMethod flag.
 */
using Bridarix.Utils.WCF;
using RentaZo.Security.Client.Login;
using System.ServiceModel;

namespace RentaZo.Common.WCFCommunication
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1", Name = "IAuthenticationProvider")]
    public interface IServerCommon
    {
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.AnonymMethodFlag)]
        void Ping();

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.LoginMethodFlag)]
        ServerLoginInfo GetServerLoginInfo(ServerLoginInfoRequest request);
    }
}
