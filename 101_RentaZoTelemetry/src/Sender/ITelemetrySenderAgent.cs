using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace RentaZo.Telemetry.Sender
{
    // Not handling the caching on reuse: let's keep the objects disposable, and able to preserve info that they find (connection working yes-no, client status)
    // Without the caching complexities.

    public interface ITelemetrySenderAgent
    {
        string ServerUrl { get; }
        DateTime CurrentTimeUtc { get; }

        IngestionServerStatus GetServerStatus();

        /// <summary>
        /// The returned HTTP status is the only result; callers read success or failure from it.
        /// </summary>
        HttpStatusCode SendMeasurements(IEnumerable<JObject> measurements, IMeasurementCompressor compressor);
    }
}
