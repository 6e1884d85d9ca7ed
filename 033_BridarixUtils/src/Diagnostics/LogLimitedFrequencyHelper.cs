using System;
using System.Collections.Generic;

namespace Bridarix.Utils.Diagnostics
{
    /// <summary>
    /// Lets the same log entry (by key) through at most once in every given interval.
    /// </summary>
    public class LogLimitedFrequencyHelper<T>
    {
        private readonly TimeSpan interval;
        private readonly Dictionary<T, DateTime> lastLogged = new Dictionary<T, DateTime>();

        public LogLimitedFrequencyHelper(TimeSpan interval)
        {
            this.interval = interval;
        }

        public bool ShouldLogNow(T key)
        {
            lock (lastLogged)
            {
                DateTime now = DateTime.UtcNow;
                if (lastLogged.TryGetValue(key, out DateTime last) && now - last < interval)
                    return false;
                lastLogged[key] = now;
                return true;
            }
        }
    }
}
