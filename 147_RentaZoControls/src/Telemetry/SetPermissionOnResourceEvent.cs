using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Controls.Telemetry
{
    /// <summary>
    /// Telemetry event for "OK" clicked in the Update Team Permissions UI
    /// </summary>
    public class SetPermissionOnResourceEvent : ITelemetryEvent
    {
        /// <summary>
        /// Reported when the team permissions dialog is confirmed with OK.
        /// </summary>
        public string EventName => "ResourceConsole.SetPermission.DialogOK";
        public string ResourceTypeName { get; set; }

        /// <summary>
        /// Only the resource type name is sent, and it may be null.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
        {
            { "ResourceTypeName", ResourceTypeName }
        };
    }
}
