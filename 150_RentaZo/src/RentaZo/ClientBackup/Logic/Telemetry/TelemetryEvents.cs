/*
 * String constants for telemetry: a platform name and, under Context, key names for context data.
 */
namespace RentaZo.ClientBackup.Logic.Telemetry
{
    internal class TelemetryEvents
    {
        public const string Platform = "RentazoClient";
        internal static class Context
        {
            public const string Serial = "serial";
            public const string PcId = "pcid";
            public const string Version = "version";
            public const string Edition = "edition";
            /// <summary>
            /// Shares its name with the outer Platform constant but holds a different string.
            /// </summary>
            public const string Platform = "platform";
            public const string SessionId = "sessionId";
        }
    }
}
