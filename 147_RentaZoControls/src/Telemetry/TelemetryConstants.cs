/*
 * Telemetry property key constants, of which Source is the only one.
 */
namespace RentaZo.Controls.Telemetry
{
    internal static class TelemetryConstants
    {
        public const string Source      = "Source";
    }
}
