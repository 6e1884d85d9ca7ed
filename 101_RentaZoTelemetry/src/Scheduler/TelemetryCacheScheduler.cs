/*
 * Drives the cached collector with two System.Threading timers. One raises SendNow periodically;
 * the other raises DeleteExpiredNow with a cutoff equal to the current UTC time minus the
 * expiration time. Subclasses supply the periods, and the static Create picks the test or normal
 * variant from the test mode flag. Handlers run on thread pool threads and can overlap if a
 * handler takes longer than its period.
 */
using System;
using System.Threading;
using RentaZo.Telemetry.Sender;

namespace RentaZo.Telemetry.Scheduler
{
    public abstract class TelemetryCacheSchedulerBase : ITelemetryCacheScheduler
    {
        public event Action              SendNow;
        public event Action<DateTime>    DeleteExpiredNow;

        public TelemetryCacheSchedulerBase(TimeSpan measurementExpirationTime)
        {
            this.measurementExpirationTime = measurementExpirationTime;
            // Create cache processing
            sendDataTimer = new Timer(sendDataTimerFunction, null, sendDataTimeout, sendDataTimeout);
            // Deletion first runs after deleteDataTimeout and then every deleteDataPeriod; in both
            // variants that means ten minutes after start and then daily.
            deleteDataTimer = new Timer(deleteDataTimerFunction, null, deleteDataTimeout, deleteDataPeriod);
        }

        private void sendDataTimerFunction(object state) => SendNow?.Invoke();

        /// <summary>
        /// Example: with a 30-day expiration time, a tick at noon UTC passes noon UTC thirty days
        /// earlier as the cutoff.
        /// </summary>
        private void deleteDataTimerFunction(object state) => DeleteExpiredNow?.Invoke(DateTime.UtcNow - measurementExpirationTime);

        private readonly TimeSpan   measurementExpirationTime;
        private readonly Timer      sendDataTimer;
        private readonly Timer      deleteDataTimer;

        #region Abstract values

        /// <summary>Time until first data send, and wait time until next data send</summary>
        protected abstract TimeSpan sendDataTimeout         { get; }
        /// <summary>Time until cached measurements check on delete for expired measurements</summary>
        protected abstract TimeSpan deleteDataTimeout       { get; }
        /// <summary>Time between delete operations on cached measurements for expired measurements</summary>
        protected abstract TimeSpan deleteDataPeriod        { get; }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposing the timers stops future ticks, but a callback that is already running can
        /// still raise its event afterward.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    sendDataTimer.Dispose();
                    deleteDataTimer.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose() => Dispose(true);

        private bool disposedValue = false;

        #endregion

        #region Static factory methods

        /// <summary>
        /// isTelemetryTestMode defaults to false, which gives the normal schedule.
        /// </summary>
        public static ITelemetryCacheScheduler Create(TimeSpan measurementExpirationTime, bool isTelemetryTestMode = false)
        {
            if (isTelemetryTestMode)
                return new TestTelemetryCacheScheduler(measurementExpirationTime);
            else
                return new TelemetryCacheScheduler(measurementExpirationTime);
        }

        #endregion
    }

    public class TelemetryCacheScheduler : TelemetryCacheSchedulerBase
    {
        public TelemetryCacheScheduler(TimeSpan measurementExpirationTime)
            : base(measurementExpirationTime) {}

        /// <summary>
        /// Normal schedule: the first send comes after 30 minutes, then one every 30 minutes.
        /// </summary>
        protected override TimeSpan sendDataTimeout => TimeSpan.FromMinutes(30);
        protected override TimeSpan deleteDataTimeout => TimeSpan.FromMinutes(10);
        protected override TimeSpan deleteDataPeriod => TimeSpan.FromDays(1);
    }
    public class TestTelemetryCacheScheduler : TelemetryCacheSchedulerBase
    {
        public TestTelemetryCacheScheduler(TimeSpan measurementExpirationTime)
            : base(measurementExpirationTime) {}

        /// <summary>
        /// The test schedule sends every minute, while expiry deletion keeps the normal timing.
        /// </summary>
        protected override TimeSpan sendDataTimeout => TimeSpan.FromMinutes(1);
        protected override TimeSpan deleteDataTimeout => TimeSpan.FromMinutes(10);
        protected override TimeSpan deleteDataPeriod => TimeSpan.FromDays(1);
    }
}
