/*
 * Implements the resource audit log manager contract by forwarding each call to the base class's
 * synchronous post helpers under the "server-config-resource-audit-log-manager" route prefix.
 * Settings are read and written as whole ResourceAuditLogSettings objects, with no field-level
 * updates. The delete and export calls do not return a result; each returns a Guid produced by the
 * server. Routes are built by appending a slash and an action name to the prefix, for example
 * "server-config-resource-audit-log-manager/get-resource-audit-log-settings".
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;
using Microsoft.Extensions.Logging;
using System;
using Bridarix.Utils.WCF.Server;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerConfigResourceAuditLogManagerService : CompatibilityServiceBase, IServerConfigResourceAuditLogManager, ICompatibilityService<IServerConfigResourceAuditLogManager>
    {
        private const string apiUrl = "server-config-resource-audit-log-manager";

        public ServerConfigResourceAuditLogManagerService(
            ILogger<ServerConfigResourceAuditLogManagerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        public override ContractWithAddress ContractWithAddress => null;
        public IServerConfigResourceAuditLogManager Service => this;

        /// <summary>
        /// Reports the same interface type that this class names in ICompatibilityService, so the
        /// two stay in step.
        /// </summary>
        public override Type GetServiceContractType() => typeof(IServerConfigResourceAuditLogManager);

        /// <inheritdoc/>
        public ResourceAuditLogSettings GetResourceAuditLogSettings()
        {
            // No body is sent; the generic argument alone selects the result type.
            return PostSync<ResourceAuditLogSettings>($"{apiUrl}/get-resource-audit-log-settings");
        }

        /// <inheritdoc/>
        public void SetResourceAuditLogSettings(ResourceAuditLogSettings value)
        {
            // The untyped overload sends value as the body and hands nothing back to the caller.
            PostSyncWith($"{apiUrl}/set-resource-audit-log-settings", value);
        }

        /// <inheritdoc/>
        public Guid BeginDeleteResourceAuditLog(ResourceAuditLogDeleteRequest req)
        {
            // Both Begin methods return the server's Guid as soon as the call completes, and they
            // take their request objects unchanged as the body.
            return PostSyncWith<ResourceAuditLogDeleteRequest, Guid>($"{apiUrl}/begin-delete-resource-audit-log", req);
        }

        /// <inheritdoc/>
        public Guid BeginExportResourceAuditLog(ResourceAuditLogExportRequest req)
        {
            return PostSyncWith<ResourceAuditLogExportRequest, Guid>($"{apiUrl}/begin-export-resource-audit-log", req);
        }
    }
}
