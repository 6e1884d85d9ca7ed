/*
 * Adapts the IServerCommon contract onto the API client. Each contract method forwards to a
 * synchronous helper on CompatibilityServiceBase, using a route under the "server-common" prefix.
 * The object returns itself as the contract implementation.
 */
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Security.Client.Login;
using Microsoft.Extensions.Logging;
using System;
using Bridarix.Utils.WCF.Server;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerCommonService : CompatibilityServiceBase, IServerCommon, ICompatibilityService<IServerCommon>
    {
        private const string apiUrl = "server-common";

        public ServerCommonService(
            ILogger<ServerCommonService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        public override ContractWithAddress ContractWithAddress => null;
        /// <summary>
        /// Service returns this same instance, so code reaching the contract through
        /// ICompatibilityService gets the adapter itself.
        /// </summary>
        public IServerCommon Service => this;

        public override Type GetServiceContractType() => typeof(IServerCommon);

        public void Ping()
        {
            PostSync($"{apiUrl}/ping");
        }

        public ServerLoginInfo GetServerLoginInfo(ServerLoginInfoRequest request)
        {
            // The whole request object is sent as the body, and the second type argument makes the
            // helper return a ServerLoginInfo.
            return PostSyncWith<ServerLoginInfoRequest, ServerLoginInfo>($"{apiUrl}/get-server-login-info", request);
        }
    }
}
