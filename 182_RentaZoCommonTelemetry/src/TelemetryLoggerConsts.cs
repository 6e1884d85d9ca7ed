/*
 * Holds the key names used for telemetry context values, grouped into keys common to all,
 * client-only keys and server-only keys. They are reached through the nested path, for example
 * TelemetryLoggerConsts.ContextKeys.Common.Serial.
 */
using RentaZo.Common.Telemetry;

namespace RentaZo.Common.Telemetry
{
    public static class TelemetryLoggerConsts
    {
        public static class ContextKeys
        {
            public static class Common
            {
                public static string Serial = "serial";
                public static string PcId = "pcid";
                public static string Version = "version";
                public static string Platform = "platform";
            }
            
            /// <summary>
            /// Client keys.
            /// </summary>
            public static class Client
            {
                public static string Edition = "edition";
                public static string RentazoClient = "RentazoClient";
            }

            public static class Server
            {
                public static string Cloud = "cloud";
                public static string RentazoServer = "RentazoServer";
            }
           
        }
    }
}
