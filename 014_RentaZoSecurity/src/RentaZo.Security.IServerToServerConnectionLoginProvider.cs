/*
 * WCF contract for one server to log in to another with certificate login info, to ask for that
 * server's login info, and to log out. Login and GetServerLoginInfo are marked AnonymMethod for
 * AuthorizationClientType.ServerClient; LogOut carries no such mark.
 */
namespace RentaZo.Security
{
    using RentaZo.Common;
    using System;
    using System.ServiceModel;
    using RentaZo.Common.WCFCommunication;
    using Bridarix.Utils.WCF;
    using RentaZo.Security.Client.Login;

    [ServiceContract(Namespace = "http://translation-vendor.example/contracts/v1")]
    public interface IServerToServerConnectionLoginProvider
    {
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.ServerClient)]
        LoginWithCertificateResult Login(LoginWithCertificateClientInfo clientLoginInfo);

        [OperationContract]
        void LogOut(Guid sessionId);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.ServerClient)]
        ServerToServerLoginInfo GetServerLoginInfo(ServerToServerLoginInfoRequest request);
    }
}
