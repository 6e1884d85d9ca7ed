/*
 * Times the loading of the online project dashboard list. The timed base class reports elapsed
 * milliseconds through setTimedProperty. The commit check is server-based, using the URL passed to
 * Start. Start records the quick filter and custom filter properties and attaches tracking IDs.
 */
using RentaZo.Telemetry;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public class ProjectListingMeasurement : DesktopTimedMeasurement
    {
        public bool IsAdminUser;
        public int ProjectCount;
        public int ProjectCountInWhichUserIsPM;
        /// <summary>
        /// No code here sets this; it stays 0 unless the caller assigns it.
        /// </summary>
        public int TimeServer;
        public int TimeLocal;
        public string QuickFilter;
        public string[] CustomFilterPropertiesInUse;

        protected override void setTimedProperty(long elapsedMilliseconds)
        {
            // Converts long to int; in the default unchecked context, a value over int.MaxValue
            // (about 24.8 days in ms) would wrap.
            TimeLocal = (int)elapsedMilliseconds;
        }

        public ProjectListingMeasurement(ITelemetryCollectorCore telemetryCollector, string serverUrl) 
            : base(telemetryCollector, MeasurementTypes.OnlineProjectDashboardListingRentaZoDesktop, new ServerMeasurementCommitCheckStrategy(serverUrl))
        {
        }

        public static ProjectListingMeasurement Start(string serverUrl, string quickFilter, string[] customFilterPropertiesInUse)
        {
            return TelemetryCollector.SetTrackingIdsInCurrentContext(
                new ProjectListingMeasurement(TelemetryCollector.Instance, serverUrl)
                {
                    QuickFilter = quickFilter,
                    CustomFilterPropertiesInUse = customFilterPropertiesInUse
                });
        }
    }
}
