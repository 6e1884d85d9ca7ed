using System;
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Logic.Telemetry
{
    /// <summary>
    /// Telemetry event sent when a handoff package is imported
    /// </summary>
    public class HandoffPackageImportedEvent : ITelemetryEvent
    {
        /// <summary>
        /// The event name is sent as is and is fixed; renaming it starts a new series in the
        /// telemetry store.
        /// </summary>
        public string EventName => "HandoffPackageImportedEvent";

        /// <summary>
        /// <see cref="HandoffPackageImportType"/>
        /// </summary>
        public HandoffPackageImportType HandoffPackageImportType{get;init; }

        /// <summary>
        /// The current project id.
        /// </summary>
        public Guid ProjectGuid{get;init;}

        /// <summary>
        /// Package id of the imported package.
        /// </summary>
        public Guid PackageGuid{get;init;}

        /// <summary>
        /// is the imported package an update package?
        /// </summary>
        public bool IsUpdatePackage { get; init; }

        /// <summary>
        /// pre import state: did we have any files in the project before import?
        /// </summary>
        public bool ProjectHasTranslatableFilesBeforePackageImport{get;init;  }

        /// <summary>
        /// <see cref="ITelemetryEvent"/>
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>
            {
                {nameof(HandoffPackageImportType), HandoffPackageImportType.ToString()},
                {nameof(ProjectGuid), ProjectGuid.ToString()},
                {nameof(PackageGuid), PackageGuid.ToString()},
                {nameof(IsUpdatePackage), IsUpdatePackage.ToString()},
                {nameof(ProjectHasTranslatableFilesBeforePackageImport), ProjectHasTranslatableFilesBeforePackageImport.ToString()},
            };
    }
}
