/*
 * Exposes the IIcrConfigProvider contract with one member, List. That member maps to the
 * "icr-config-provider/list" route and returns the list of IcrConfigMeta objects it gets back.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.InCountryReview;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class IcrConfigProviderService : CompatibilityServiceBase, IIcrConfigProvider, ICompatibilityService<IIcrConfigProvider>
    {
        private const string apiUrl = "icr-config-provider";

        public IcrConfigProviderService(
            ILogger<IcrConfigProviderService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        public override ContractWithAddress ContractWithAddress => null;
        public IIcrConfigProvider Service => this;
        public override Type GetServiceContractType() => typeof(IIcrConfigProvider);

        /// <summary>
        /// The call sends no payload. The list that PostSync returns is handed straight back to the
        /// caller.
        /// </summary>
        public List<IcrConfigMeta> List() => this.PostSync<List<IcrConfigMeta>>($"{apiUrl}/list", nameof(IIcrConfigProvider.List));
    }
}
