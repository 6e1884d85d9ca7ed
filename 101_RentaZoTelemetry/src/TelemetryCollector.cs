using System;
using RentaZo.Telemetry.CollectorLogic;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry
{
    /// <summary>
    /// The application's telemetry entry point: measurements are built against Instance, which
    /// hands committed ones to the collector logic. Until InitializeCached runs, nothing is collected.
    /// </summary>
    public class TelemetryCollector : ITelemetryCollectorCore
    {
        public static TelemetryCollector Instance { get; private set; } = new TelemetryCollector();

        private static readonly TimeSpan shutdownTimeout = TimeSpan.FromSeconds(5);

        private ITelemetryCollectorLogic collectorLogic;
        private ILocalTelemetryPreferencesProvider preferencesProvider;
        private IServerTelemetryPreferencesProvider serverPreferencesProvider;

        public IProductInformationProvider ProductInformationProvider { get; private set; }
        public ITelemetryUserIdentityProvider UserIdentityProvider { get; private set; }
        public ITelemetryOrganizationIdentityProvider OrganizationIdentityProvider { get; private set; }

        public static void InitializeCached(
            string storageFilesDirectoryPath,
            TimeSpan appFilesExpirationAge,
            IProductInformationProvider productInformationProvider,
            ITelemetryLogger logger,
            IDataStoreDALFactory telemetryDataStore,
            ITelemetryUserIdentityProvider telemetryUserIdentityProvider,
            ILocalTelemetryPreferencesProvider preferencesProvider,
            ITelemetryOrganizationIdentityProvider organizationIdentityProvider,
            IServerTelemetryPreferencesProvider serverPreferencesProvider)
        {
            telemetryDataStore.Initialize();
            Instance = new TelemetryCollector
            {
                ProductInformationProvider = productInformationProvider,
                UserIdentityProvider = telemetryUserIdentityProvider,
                OrganizationIdentityProvider = organizationIdentityProvider,
                preferencesProvider = preferencesProvider,
                serverPreferencesProvider = serverPreferencesProvider,
                collectorLogic = CachedTelemetryCollectorLogic.Create(storageFilesDirectoryPath, appFilesExpirationAge,
                    productInformationProvider, telemetryDataStore, preferencesProvider, serverPreferencesProvider, logger)
            };
        }

        /// <summary>
        /// Writes what is queued, then stops collecting; later measurements go nowhere.
        /// </summary>
        public static void Shutdown()
        {
            var collector = Instance;
            Instance = new TelemetryCollector();
            collector.collectorLogic?.GracefulShutdown(shutdownTimeout);
            collector.Dispose();
        }

        public static TMeasurement SetTrackingIdsInCurrentContext<TMeasurement>(TMeasurement data) where TMeasurement : Measurement
            => ((ITelemetryCollectorCore)Instance).SetTrackingIdsInCurrentContext(data);

        public static TMeasurement SetOrganizationTrackingIdCurrentContext<TMeasurement>(TMeasurement data) where TMeasurement : Measurement
            => ((ITelemetryCollectorCore)Instance).SetOrganizationTrackingIdCurrentContext(data);

        TMeasurement ITelemetryCollectorCore.SetTrackingIdsInCurrentContext<TMeasurement>(TMeasurement data)
        {
            data.PrimaryTrackingId = UserIdentityProvider?.GetPrimaryTrackingId();
            data.SecondaryTrackingId = UserIdentityProvider?.GetSecondaryTrackingId();
            data.TrackingIdType = UserIdentityProvider?.GetTrackingIdType();
            return data;
        }

        TMeasurement ITelemetryCollectorCore.SetOrganizationTrackingIdCurrentContext<TMeasurement>(TMeasurement data)
        {
            data.PrimaryTrackingId = OrganizationIdentityProvider?.GetServerOrganizationTrackingId();
            data.TrackingIdType = OrganizationIdentityProvider?.GetServerOrganizationTrackingIdType();
            return data;
        }

        public void Add(Measurement data) => collectorLogic?.Collect(data);

        public void SendPending() => collectorLogic?.Flush();

        public bool IsLocalTelemetryCollectionEnabled => collectorLogic != null && (preferencesProvider?.IsLocalTelemetryCollectionEnabled ?? false);

        public bool IsTelemetryTestMode => preferencesProvider?.IsTelemetryTestMode ?? false;

        public bool IsServerTelemetryCollectionEnabled(string urlOfServer)
            => serverPreferencesProvider?.IsServerTelemetryCollectionEnabled(urlOfServer) ?? false;

        public void Dispose() => collectorLogic?.Dispose();
    }
}
