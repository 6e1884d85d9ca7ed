/*
 * No-op implementations the factory returns when the database is not ready, so callers can insert
 * and run maintenance without checks. Inserts are dropped, and maintenance finds nothing to do.
 */
using System;
using System.Collections.Generic;
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public class SilentSinkDataStoreDALForInsert : ITelemetryDataStoreDALForInsert
    {
        public void InsertMeasurement(DateTime timestamp, string json)
        {
        }

        #region IDisposable Support
        public void Dispose()
        {
        }
        #endregion
    }

    public class SilentSinkDataStoreDALForMaintenance : ITelemetryDataStoreDALForMaintenance
    {
        public long? GetCurrentLastId()
        {
            // Null reads as an empty table, leaving no id to fetch pending rows for.
            return null;
        }

        public List<MeasurementJson> GetPendingMeasurements(long currentLastId)
        {
            // Returns a new empty list on each call, never null.
            return new List<MeasurementJson>();
        }

        public void SetMeasurementsProcessed(long lastProcessedId)
        {
        }

        public void DeleteExpiredMeasurements(DateTime timestamp)
        {
        }

        public void DeleteSentMeasurements(long lastProcessedId)
        {
        }

        #region IDisposable Support
        public void Dispose()
        {
        }
        #endregion
    }
}
