/*
 * Logging sink for telemetry errors, with or without an exception, and for info messages.
 */
using System;

namespace RentaZo.Telemetry
{
    public interface ITelemetryLogger
    {
        void WriteError(string message);
        void WriteError(string message, Exception exception);
        void WriteInfo(string message);
    }
}
