/*
 * Contract for collector strategies: accept measurements, flush pending data, and shut down within
 * a timeout.
 */
using System;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry.CollectorLogic
{
    public interface ITelemetryCollectorLogic : IDisposable
    {
        void Collect(Measurement measurement);
        void Flush();
        void GracefulShutdown(TimeSpan timeout);
    }
}
