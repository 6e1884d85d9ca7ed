using System;
using System.Collections.Generic;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry
{
    public interface ITelemetryDataStoreDALForInsert : IDisposable
    {
        void InsertMeasurement(DateTime timestamp, string json);
    }

    public interface ITelemetryDataStoreDALForMaintenance : IDisposable
    {
        long? GetCurrentLastId();
        /// <summary>
        /// Returns the unsent rows with ID up to the given value.
        /// </summary>
        List<MeasurementJson> GetPendingMeasurements(long currentLastId);

        // Marks them as processed, so that they won't be sent on later sendPending() calls
        void SetMeasurementsProcessed(long lastProcessedId);

        // Might delete non-processed measurements from before, also
        void DeleteExpiredMeasurements(DateTime timestamp);

        // Deletes measurements that are processed AND sent: do when it's disabled
        void DeleteSentMeasurements(long lastProcessedId);
    }
}
