using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Bridarix.Utils;
using Newtonsoft.Json;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Common.Telemetry.SQLiteTelemetryDataStore;
using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry.AppInsights
{
    /// <summary>
    /// Keeps tracked events in the local telemetry store (a SQLite file beside the connection storage file);
    /// nothing is sent anywhere. Events are dropped until Initialize runs with collection enabled.
    /// </summary>
    public class LocalTelemetryService : IRentazoTelemetryLifecycle, IRentazoTelemetryLogger
    {
        private readonly object syncRoot = new object();
        private ITelemetryDataStoreDALForInsert insert;
        private Dictionary<string, string> context;

        public Task Initialize(ITelemetryConfig config, string connectionStorageFilePath, Dictionary<string, string> contextParams)
        {
            return Task.Run(() =>
            {
                if (!config.IsTelemetryConfigEnabled())
                    return;
                string folder = Path.GetDirectoryName(connectionStorageFilePath);
                Directory.CreateDirectory(folder);
                var factory = DataStoreDALFactory.Create(folder);
                factory.Initialize();
                ITelemetryDataStoreDALForInsert created = factory.CreateForInsert();
                lock (syncRoot)
                {
                    context = contextParams;
                    insert?.Dispose();
                    insert = created;
                }
            });
        }

        public Task ShutDown()
        {
            lock (syncRoot)
            {
                insert?.Dispose();
                insert = null;
            }
            return Task.FromResult(0);
        }

        public void TrackEvent(ITelemetryEvent telemetryEvent)
        {
            lock (syncRoot)
            {
                if (insert == null)
                    return;
                try
                {
                    string json = JsonConvert.SerializeObject(new { telemetryEvent.EventName, Properties = telemetryEvent.OptionalProperties, Context = context });
                    insert.InsertMeasurement(DateTime.UtcNow, json);
                }
                catch (Exception e)
                {
                    Log.WriteError("Telemetry event could not be stored.", e);
                }
            }
        }

        public void TrackEvent<T>(T telemetryEvent) where T : ITelemetryEvent
        {
            TrackEvent((ITelemetryEvent)telemetryEvent);
        }
    }
}
