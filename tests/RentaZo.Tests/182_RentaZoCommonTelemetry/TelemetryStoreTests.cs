using System;
using System.IO;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.Measurements;
using RentaZo.Common.Telemetry.SQLiteTelemetryDataStore;
using RentaZo.Telemetry;
using Xunit;

namespace RentaZo.Tests
{
    public class TelemetryStoreTests
    {
        class Context : ITelemetryUserIdentityProvider, ILocalTelemetryPreferencesProvider, IProductInformationProvider
        {
            public string GetPrimaryTrackingId() => "user-1";
            public string GetSecondaryTrackingId() => null;
            public string GetTrackingIdType() => "test";
            public bool IsLocalTelemetryCollectionEnabled => true;
            public bool IsTelemetryTestMode => false;
            public bool? IsHistoryEnabled => true;
            public string GetProductName() => "RentaZo";
            public string GetProductVersion() => "12.7";
        }

        [Fact]
        public void CommittedMeasurementIsStoredAndReadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // A send, if one ran, would go to 127.0.0.1 rather than the ingestion server.
            File.WriteAllText(Path.Combine(dir, "TelemetryAddressOverride.txt"), "http://127.0.0.1:9/");
            var store = DataStoreDALFactory.Create(dir);
            var context = new Context();
            TelemetryCollector.InitializeCached(dir, TimeSpan.FromDays(31), context, new TelemetryLogger(), store, context, context, null, null);

            ApiCallMeasurement.Start(ApiNames.WSApi, "/projects", "list", "partner").Commit();
            TelemetryCollector.Shutdown();

            using (var dal = store.CreateForMaintenance())
            {
                var row = Assert.Single(dal.GetPendingMeasurements(dal.GetCurrentLastId().Value));
                Assert.Equal("api.call", (string)row.Json["measurementType"]);
                Assert.Equal("/projects", (string)row.Json["endpoint"]);
                Assert.Equal("user-1", (string)row.Json["primaryTrackingId"]);
                Assert.Equal("RentaZo", (string)row.Json["appName"]);

                // Once marked processed, a row is no longer pending.
                dal.SetMeasurementsProcessed(row.ID);
                Assert.Empty(dal.GetPendingMeasurements(row.ID));
            }
        }
    }
}
