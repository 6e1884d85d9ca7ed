/*
 * Sends telemetry events to the telemetry-service route; apart from contract reporting,
 * SendTelemetryEvent is its only operation.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking;
using RentaZo.Networking.Common.Telemetry;
using RentaZo.Security.Model;


using Bridarix.Utils.WCF.Server;
using RentaZo.Common.Telemetry;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.Telemetry;

#nullable enable

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// WCF proxy for ITelemetryService
    /// </summary>
    public class TelemetryServiceService : CompatibilityServiceBase, ITelemetryService, ICompatibilityService<ITelemetryService>
    {
        private const string apiUrl = "telemetry-service";

        // Create one with the awaiter
        public TelemetryServiceService(ILogger<TelemetryServiceService> logger, IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        { }

        public override ContractWithAddress ContractWithAddress => null;

        public ITelemetryService Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(ITelemetryService);
        }

        public void SendTelemetryEvent(string name, Dictionary<string, string> parameters)
        {
            // The name and the parameter dictionary go together in one request object; the
            // dictionary is forwarded as given, and nothing is returned.
            PostSyncWith<SendTelemetryEvent_REQUEST>($"{apiUrl}/send-telemetry-event", new SendTelemetryEvent_REQUEST(name, parameters));
        }

    }
}
