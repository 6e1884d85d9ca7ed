/*
 * Telemetry event for distributing assignments evenly. It records the client application of the
 * current session, if there is one.
 */
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Security.Server;
using System.Collections.Generic;

namespace RentaZo.Project.Telemetry
{
    internal class DistributeEvenlyAssignmentEvent : ITelemetryEvent
    {
        private readonly Dictionary<string, string?> optionals = new Dictionary<string, string?>();

        public DistributeEvenlyAssignmentEvent()
        {
            // The client name is read once, in the constructor, so later session changes do not
            // alter an event already created; OptionalProperties returns that same dictionary each
            // time.
            optionals["InitiatorClient"] = InitiatorClient;
        }

        public string EventName => "Assignment_DistributeEvenly";
        public IReadOnlyDictionary<string, string?> OptionalProperties => optionals;

        private static string? InitiatorClient
        {
            get
            {
                // Without an active session the initiator is reported as null instead of reading
                // Session.Current.
                if (!Session.HasSession)
                {
                    return null;
                }
                return Session.Current.ClientAppName;
            }
        }
    }
}
