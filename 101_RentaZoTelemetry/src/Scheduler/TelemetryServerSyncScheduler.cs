/*
 * Raises SyncTelemetryPreferencesForAllNow from a System.Threading timer whose first tick and
 * repeat interval both equal the period a subclass supplies. Create picks the one-minute test
 * variant or the thirty-minute normal variant from the test mode flag, and Dispose stops the
 * timer.
 */
using System;
using System.Threading;

namespace RentaZo.Telemetry.Scheduler
{
    public abstract class TelemetryServerSyncSchedulerBase : ITelemetryServerSyncScheduler
    {
        public event Action SyncTelemetryPreferencesForAllNow;

        public TelemetryServerSyncSchedulerBase()
        {
            // Start the sync scheduler
            syncTelemetryPreferencesForAllTimer = new Timer(syncTelemetryPreferencesForAllTimerFunction, null, syncTelemetryPreferencesForAllPeriod, syncTelemetryPreferencesForAllPeriod);
        }

        /// <summary>
        /// With no subscriber the tick does nothing, and a sync missed that way is not retried.
        /// </summary>
        private void syncTelemetryPreferencesForAllTimerFunction(object state) => SyncTelemetryPreferencesForAllNow?.Invoke();

        private readonly Timer      syncTelemetryPreferencesForAllTimer;

        #region Abstract values

        protected abstract TimeSpan syncTelemetryPreferencesForAllPeriod { get; }

        #endregion

        #region IDisposable

        /// <summary>
        /// disposedValue makes every call after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    syncTelemetryPreferencesForAllTimer.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose() => Dispose(true);

        private bool disposedValue = false;

        #endregion

        #region Static factory methods

        public static ITelemetryServerSyncScheduler Create(bool isTelemetryTestMode = false)
        {
            if (isTelemetryTestMode)
                return new TestTelemetryServerSyncScheduler();
            else
                return new TelemetryServerSyncScheduler();
        }

        #endregion
    }

    public class TelemetryServerSyncScheduler : TelemetryServerSyncSchedulerBase
    {
        protected override TimeSpan syncTelemetryPreferencesForAllPeriod => TimeSpan.FromMinutes(30);

        public TelemetryServerSyncScheduler()
            : base() { }
    }

    public class TestTelemetryServerSyncScheduler : TelemetryServerSyncSchedulerBase
    {
        protected override TimeSpan syncTelemetryPreferencesForAllPeriod => TimeSpan.FromMinutes(1);

        public TestTelemetryServerSyncScheduler()
            : base() { }
    }

}
