/*
 * Implements ITelemetryLogger by passing each error and info message, with its exception where one
 * is given, unchanged to the static Log writer.
 */
using System;
using RentaZo.Telemetry;
using Bridarix.Utils;

namespace RentaZo.Common.Telemetry
{
    public class TelemetryLogger : ITelemetryLogger
    {
        public void WriteError(string message)
        {
            Log.WriteError(message);
        }

        public void WriteError(string message, Exception exception)
        {
            Log.WriteError(message, exception);
        }

        public void WriteInfo(string message)
        {
            Log.WriteInfo(message);
        }
    }
}
