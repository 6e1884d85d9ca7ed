using System;

namespace RentaZo.Telemetry.Scheduler
{
    // Only used by cacheing logic versions of telemetry, so no complexity is introduced into the instant version
    public interface ITelemetryCacheScheduler : IDisposable
    {
        /// <summary>
        /// Raised from a timer thread; handlers must catch their own exceptions.
        /// </summary>
        event Action            SendNow;
        event Action<DateTime>  DeleteExpiredNow;
    }
}
