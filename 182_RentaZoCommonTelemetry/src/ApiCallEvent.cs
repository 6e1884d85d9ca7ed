/*
 * Describes one outgoing API call as a telemetry event with the fixed name "Api.Call". The caller
 * fills in which API and endpoint were called, the action, the partner, the elapsed time and any
 * exception. The telemetry pipeline then reads the flat string map exposed by OptionalProperties.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Common.Telemetry
{
    public class ApiCallEvent : ITelemetryEvent
    {
        public string EventName => "Api.Call";
        public string API { get; set; }
        public string Endpoint { get; set; }
        public string Action { get; set; }
        public string IntegrationPartner { get; set; }
        public int? Elapsed { get; set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// A new dictionary is built on every read, so it always shows the current property values.
        /// Unset properties appear as keys with null values, and Elapsed and Exception are turned
        /// into text only when present.
        /// </summary>
        public IReadOnlyDictionary<string, string> OptionalProperties =>
            new Dictionary<string, string>
            {
                { "MeasurementType", "api.call" },
                { "API", API },
                { "Endpoint", Endpoint },
                { "Action", Action },
                { "IntegrationPartner", IntegrationPartner },
                { "Elapsed", Elapsed?.ToString() },
                { "Exception", Exception?.ToString() }
            };

        /// <summary>
        /// These are static fields rather than constants, so callers read them at run time.
        /// </summary>
        public static class ApiNames
        {
            public static string WSApi = "WS API";
            public static string ResApi = "Resources API";
            public static string CMS = "CMS";
            public static string LegacyDesktop = "LegacyDesktop";
            public static string DesktopApi = "DesktopApi";
        }
    }
}
