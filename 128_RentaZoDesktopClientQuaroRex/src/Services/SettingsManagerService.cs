/*
 * Reads and writes server settings through routes under settings-manager. Scoped calls bundle the
 * key with optional user, project and document Guids into one request object. The global read
 * sends only the key string.
 */
using System;

using Microsoft.Extensions.Logging;

using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Security.Model;


using Bridarix.Utils.WCF.Server;
using RentaZo.Common.Telemetry;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;

#nullable enable

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// WCF proxy for ISettingsManager
    /// </summary>
    public class SettingsManagerService : CompatibilityServiceBase, ISettingsManager, ICompatibilityService<ISettingsManager>
    {
        private const string apiUrl = "settings-manager";

        // Create one with the awaiter
        public SettingsManagerService(ILogger<SettingsManagerService> logger, IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        { }

        public override ContractWithAddress ContractWithAddress => null;

        public ISettingsManager Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(ISettingsManager);
        }

        public string GetSetting(string key, Guid? userSid, Guid? serverProjectGuid, Guid? documentGuid)
        {
            // userSid, serverProjectGuid and documentGuid may each be null and are forwarded as
            // null; the proxy does not choose a scope itself.
            return PostSyncWith<GetSetting_REQUEST, string>($"{apiUrl}/get-setting", new GetSetting_REQUEST(key, userSid, serverProjectGuid, documentGuid));
        }

        public string GetGlobalSetting(string key)
        {
            return PostSyncWith<string, string>($"{apiUrl}/get-global-setting", key);
        }

        public void SaveSetting(string key, Guid? userSid, Guid? serverProjectGuid, Guid? documentGuid, string value)
        {
            // Carries the same four scope fields as GetSetting plus the value in one request;
            // nothing is returned.
            PostSyncWith<SaveSetting_REQUEST>($"{apiUrl}/save-setting", new SaveSetting_REQUEST(key, userSid, serverProjectGuid, documentGuid, value));
        }

    }
}
