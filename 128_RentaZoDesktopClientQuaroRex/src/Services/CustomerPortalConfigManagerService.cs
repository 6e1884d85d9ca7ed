/*
 * Proxies the customer-portal configuration contract over HTTP with one read and two writes. Each
 * is a blocking post under customer-portal-config-manager through CompatibilityServiceBase, with
 * no base services to cascade init actions to.
 */
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Security;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;

namespace RentaZo.Desktop.Client.QuaroRex.Services {
    public class CustomerPortalConfigManagerService : CompatibilityServiceBase, ICustomerPortalConfigManager, ICompatibilityService<ICustomerPortalConfigManager> {
        const string apiUrl = "customer-portal-config-manager";

        public CustomerPortalConfigManagerService(ILogger<CustomerPortalConfigManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter) {
        }

        public override ContractWithAddress ContractWithAddress => null;

        public ICustomerPortalConfigManager Service => this;

        public override Type GetServiceContractType() {
            return typeof(ICustomerPortalConfigManager);
        }

        /// <summary>
        /// Body-less post; the whole config comes back in one reply.
        /// </summary>
        public CustomerPortalConfig GetConfig() {
            return PostSync<CustomerPortalConfig>($"{apiUrl}/get-config", nameof(GetConfig));
        }

        /// <summary>
        /// The route turns each capital into its own kebab segment, so CP becomes c-p. The address
        /// string alone is sent as the body.
        /// </summary>
        public void SetCPWebAddress(string address) {
            PostSyncWith($"{apiUrl}/set-c-p-web-address", address, nameof(SetCPWebAddress));
        }

        /// <summary>
        /// Sends the full config object; no reply is read, and failure surfaces as the rethrown
        /// exception.
        /// </summary>
        public void SetConfig(CustomerPortalConfig config) {
            PostSyncWith($"{apiUrl}/set-config", config, nameof(SetConfig));
        }

    }
}
