/*
 * Carries the server-to-server certificate login contract over HTTP. Login, log-out and login-info
 * requests each become one synchronous POST under a single route prefix, with the one argument
 * sent as the body. The connection manager service below takes such a provider and forwards its
 * own login members to that provider's Service.
 */
using System;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using Box = Bridarix.Utils.WCF.Server.ContractWithAddress;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerToServerConnectionLoginProviderService : CompatibilityServiceBase, IServerToServerConnectionLoginProvider, ICompatibilityService<IServerToServerConnectionLoginProvider>
    {
        private const string apiUrl = "server-to-server-connection-login-provider";

        public ServerToServerConnectionLoginProviderService(ILogger<ServerToServerConnectionLoginProviderService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
        : base (logger, client, awaiter, null)
        {
        }

        /// <summary>
        /// Returns a null contract address, so this service is reached only through the HTTP routes
        /// below.
        /// </summary>
        public override Box ContractWithAddress { get { return null; } }
        public IServerToServerConnectionLoginProvider Service { get { return this; } }
        public override Type GetServiceContractType() { return typeof(IServerToServerConnectionLoginProvider); }

        public RentaZo.Security.Client.Login.LoginWithCertificateResult Login(RentaZo.Security.Client.Login.LoginWithCertificateClientInfo clientLoginInfo)
        {
            // The client info is posted as is, and the typed result is returned unchanged.
            return PostSyncWith<RentaZo.Security.Client.Login.LoginWithCertificateClientInfo, RentaZo.Security.Client.Login.LoginWithCertificateResult>($"{apiUrl}/login", clientLoginInfo, "Login");
        }

        public void LogOut(System.Guid sessionId)
        {
            // Log-out returns nothing. Only the session Guid is posted.
            PostSyncWith<System.Guid>($"{apiUrl}/log-out", sessionId, "LogOut");
        }

        public RentaZo.Security.Client.Login.ServerToServerLoginInfo GetServerLoginInfo(RentaZo.Security.Client.Login.ServerToServerLoginInfoRequest request)
        {
            return PostSyncWith<RentaZo.Security.Client.Login.ServerToServerLoginInfoRequest, RentaZo.Security.Client.Login.ServerToServerLoginInfo>($"{apiUrl}/get-server-login-info", request, "GetServerLoginInfo");
        }
    }
}
