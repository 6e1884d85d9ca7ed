/*
 * Describes a telemetry event that reports its two settable string values as named properties.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System;
using System.Collections.Generic;

namespace RentaZo.Project.TabDocuments.Telemetry
{
    internal class ProjectTBTypeEvent : ITelemetryEvent
    {
        public string EventName => "ProjectTBType";

        /// <summary>
        /// Builds a new dictionary on each read from the current values, which default to empty
        /// strings.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>
            {
                {"TBType", TbType},
                {"ProjectTBHash", ProjectTbHash},
            };

        public string TbType { get; set; } = String.Empty;

        public string ProjectTbHash { get; set; } = String.Empty;
    }
}
