using System;

namespace RentaZo.Common.Telemetry.Configuration
{
    /// <summary>
    /// Converts TelemetryCollectionEnabledState to and from the string kept in the settings.
    /// </summary>
    public static class TelemetryCollectionEnabledStateHelper
    {
        public static string Serialize(this TelemetryCollectionEnabledState state) => state.ToString();

        /// <summary>
        /// Null or unknown strings give Undefined.
        /// </summary>
        public static TelemetryCollectionEnabledState ToTelemetryCollectionEnabledState(this string value) =>
            Enum.TryParse(value, out TelemetryCollectionEnabledState parsed) ? parsed : TelemetryCollectionEnabledState.Undefined;
    }
}
