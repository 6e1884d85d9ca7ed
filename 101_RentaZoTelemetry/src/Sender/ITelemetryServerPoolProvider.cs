/*
 * Lists candidate sender agents for the ingestion servers to try.
 */
using System.Collections.Generic;

namespace RentaZo.Telemetry.Sender
{
    public interface ITelemetryServerPoolProvider
    {
        IEnumerable<ITelemetrySenderAgent> EnumeratePotentialServers();
    }
}
