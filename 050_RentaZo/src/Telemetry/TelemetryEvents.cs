/*
 * Supplies telemetry naming: string keys for context values, a platform value, and two
 * ITelemetryEvent classes. Each event exposes a fixed event name and a dictionary of optional
 * string properties. The started event fills that dictionary from its settable properties, and the
 * exited event has none.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Telemetry
{
    internal class TelemetryEvents
    {
        internal static class Context
        {
            /// <summary>
            /// These are key names only, and no values are attached to them in this class.
            /// </summary>
            public const string Serial = "serial";
            public const string PcId = "pcid";

            public const string Version = "version";
            public const string Edition = "edition";
            public const string Platform = "platform";
            public const string SessionId = "sessionId";
        }

        public const string Platform = "RentazoClient";

    }

    class AppStartedEvent : RentaZo.Common.Telemetry.AppInsights.ITelemetryEvent
    {
        public string EventName => "AppStarted";

        /// <summary>
        /// Every setting is a string, so any other value type must be turned into text before it is
        /// assigned.
        /// </summary>
        public string ExportOtherLevelComments { get; set; }
        public string ExportInfoLevelComments { get; set; }
        public string ExportWarningLevelComments { get; set; }
        public string ExportErrorLevelComments { get; set; }

        public string ImportEmbeddedImages { get; set; }
        public string ImportImageFiles { get; set; }

        public string AutoOpenBilingualDocAfterExport { get; set; }
        public string AutoOpenDocAfterExport { get; set; }
        public string TrackChangesAtExport { get; set; }

        public string DesktopApiClientConfig { get; set; }

        /// <summary>
        /// A new dictionary is built from the current values on each read, so unset properties
        /// appear with null values. DesktopApiClientConfig is reported under the key
        /// DesktopApiConfig rather than under its property name.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
        {
            [nameof(ExportOtherLevelComments)] = ExportOtherLevelComments,
            [nameof(ExportInfoLevelComments)] = ExportInfoLevelComments,
            [nameof(ExportWarningLevelComments)] = ExportWarningLevelComments,
            [nameof(ExportErrorLevelComments)] = ExportErrorLevelComments,
            [nameof(ImportEmbeddedImages)] = ImportEmbeddedImages,
            [nameof(ImportImageFiles)] = ImportImageFiles,
            [nameof(AutoOpenBilingualDocAfterExport)] = AutoOpenBilingualDocAfterExport,
            [nameof(AutoOpenDocAfterExport)] = AutoOpenDocAfterExport,
            [nameof(TrackChangesAtExport)] = TrackChangesAtExport,
            ["DesktopApiConfig"] = DesktopApiClientConfig
        };
    }

    class AppExitedEvent : RentaZo.Common.Telemetry.AppInsights.ITelemetryEvent
    {
        public string EventName => "AppExited";

        /// <summary>
        /// This returns null rather than an empty dictionary, so the event carries only its name.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties => null;
    }
}
