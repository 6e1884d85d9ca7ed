using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry.Sender
{
    /// <summary>
    /// Sends measurements, uncompressed, to the first server of the pool that accepts them.
    /// </summary>
    public class TelemetrySender : ISingleTelemetrySender, IBatchTelemetrySender
    {
        // A send that may be skipped waits until this many measurements are pending.
        private const int minBatchSize = 10;

        private readonly ITelemetryServerPoolProvider serverPool;
        private readonly ITelemetryLogger logger;

        public TelemetrySender(ITelemetryServerPoolProvider serverPool, ITelemetryLogger logger)
        {
            this.serverPool = serverPool;
            this.logger = logger;
        }

        public void Send(JObject measurement) => send(new[] { measurement });

        public long? Send(List<MeasurementJson> measurements, bool skipIfNotEnough)
        {
            if (measurements.Count == 0 || skipIfNotEnough && measurements.Count < minBatchSize)
                return null;
            return send(measurements.Select(m => m.Json)) ? measurements.Max(m => m.ID) : (long?)null;
        }

        private bool send(IEnumerable<JObject> measurements)
        {
            foreach (var agent in serverPool.EnumeratePotentialServers())
            {
                try
                {
                    var status = agent.SendMeasurements(measurements, null);
                    if (TelemetrySenderAgent.IsSuccess(status))
                        return true;
                    logger.WriteError($"Telemetry server {agent.ServerUrl} answered {status}.");
                }
                catch (Exception ex)
                {
                    logger.WriteError($"Sending telemetry to {agent.ServerUrl} failed.", ex);
                }
            }
            return false;
        }

        public static ISingleTelemetrySender CreateSingleSender(string appDataDirectory, string senderApplicationName, string senderApplicationVersion, ITelemetryLogger logger)
            => create(appDataDirectory, senderApplicationName, senderApplicationVersion, logger);

        public static IBatchTelemetrySender CreateBatchSender(string appDataDirectory, string senderApplicationName, string senderApplicationVersion, ITelemetryLogger logger)
            => create(appDataDirectory, senderApplicationName, senderApplicationVersion, logger);

        private static TelemetrySender create(string appDataDirectory, string senderApplicationName, string senderApplicationVersion, ITelemetryLogger logger)
            => new TelemetrySender(TelemetryServerPoolProvider.Create(appDataDirectory, senderApplicationName, senderApplicationVersion, logger), logger);
    }
}
