/*
 * Forwards single sign-on configuration, domain and group queries to routes under sso-manager.
 * Parameterless queries post no body and return the typed result. The setters and ListAdGroups
 * send their single argument as the whole body. No state is shared between calls.
 */
using System;

using Microsoft.Extensions.Logging;

using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking;
using RentaZo.Networking.Common.Sso;
using RentaZo.Security.Model;


using Bridarix.Utils.WCF.Server;
using RentaZo.Common.Telemetry;
using Bridarix.Utils.DirectoryServices;

#nullable enable

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// WCF proxy for ISsoManager
    /// </summary>
    public class SsoManagerService : CompatibilityServiceBase, ISsoManager, ICompatibilityService<ISsoManager>
    {
        private const string apiUrl = "sso-manager";

        // Create one with the awaiter
        public SsoManagerService(ILogger<SsoManagerService> logger, IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        { }

        public override ContractWithAddress ContractWithAddress => null;

        public ISsoManager Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(ISsoManager);
        }

        public SsoConfig GetSsoConfig()
        {
            // GetSsoConfig and SetSsoConfig use the same SsoConfig type, so a fetched config can
            // be edited and posted back.
            return PostSync<SsoConfig>($"{apiUrl}/get-sso-config");
        }

        public void SetSsoConfig(SsoConfig config)
        {
            PostSyncWith<SsoConfig>($"{apiUrl}/set-sso-config", config);
        }

        public ServerSsoInfo GetServerSsoInfo()
        {
            return PostSync<ServerSsoInfo>($"{apiUrl}/get-server-sso-info");
        }

        public DomainInfo[] ListAvailableDomains()
        {
            return PostSync<DomainInfo[]>($"{apiUrl}/list-available-domains");
        }

        public bool IsSamAvailable()
        {
            return PostSync<bool>($"{apiUrl}/is-sam-available");
        }

        public MachineInfo GetMachineInfo()
        {
            return PostSync<MachineInfo>($"{apiUrl}/get-machine-info");
        }

        public GroupInfo[] ListAdGroups(string domainName)
        {
            // domainName is the only body, so listing the groups of several domains takes one call
            // per domain.
            return PostSyncWith<string, GroupInfo[]>($"{apiUrl}/list-ad-groups", domainName);
        }

        public GroupInfo[] ListSamGroups()
        {
            return PostSync<GroupInfo[]>($"{apiUrl}/list-sam-groups");
        }

        public void SetSsoSyncGroups(SsoGroupInfo[] syncGroups)
        {
            // The whole array goes in one body, so the full group list is sent in a single call.
            PostSyncWith<SsoGroupInfo[]>($"{apiUrl}/set-sso-sync-groups", syncGroups);
        }

        public SsoGroupInfo[] ListSsoSyncGroups()
        {
            return PostSync<SsoGroupInfo[]>($"{apiUrl}/list-sso-sync-groups");
        }

        public Guid BeginForcedSynchronization()
        {
            // Starts the synchronization and returns only a Guid; this proxy does not track it any
            // further.
            return PostSync<Guid>($"{apiUrl}/begin-forced-synchronization");
        }
    }
}
