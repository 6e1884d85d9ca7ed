using System;

namespace RentaZo.Telemetry.Scheduler
{
    // Periodically tries to fetch new Telemetry Preferences for all previously-encountered servers
    public interface ITelemetryServerSyncScheduler : IDisposable
    {
        /// <summary>
        /// Raised from a timer thread with no argument.
        /// </summary>
        event Action            SyncTelemetryPreferencesForAllNow;
    }
}
