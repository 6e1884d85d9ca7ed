/*
 * Describes the telemetry event for opening a server project. Its properties are built again on
 * each read, so the reported duration runs up to the moment they are read.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System;
using System.Collections.Generic;


namespace RentaZo.Project.Telemetry
{
    public class ServerProjectOpenEvent : ITelemetryEvent
    {
        public string EventName => "Project.ServerProject.Open";

        public string ProjectIdHash { get; set; }

        public string IsPMInProject { get; set; }

        public string ProjectOpenDuration { get; }

        public DateTime ProjectOpenStartTime { get; set; }

        public IReadOnlyDictionary<string, string> OptionalProperties
        {
            get
            {
                // ProjectOpenStartTime must be in UTC because it is subtracted from
                // DateTime.UtcNow; for example, a start 2.5 s earlier gives "2.5".
                return new Dictionary<string, string>
                {
                    { "MeasurementType", "project.open.mq" },
                    { "ProjectIdHash", ProjectIdHash }, 
                    { "IsPMInProject", IsPMInProject}, 
                    { "ProjectOpenDuration", (DateTime.UtcNow - ProjectOpenStartTime).TotalSeconds.ToString() } 
                };
            }
        }
    }
}
